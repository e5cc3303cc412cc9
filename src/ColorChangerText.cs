using UnityEngine;
using UnityEngine.UI;

public class ColorChangerText : MonoBehaviour
{
    GameObject myPlayer;
    Text myRenderer;

    SpriteRenderer playerRenderer;

    // Start is called before the first frame update
    void Start()
    {
        // Needs a scene object named exactly "Player" carrying a SpriteRenderer.
        myPlayer = GameObject.Find("Player");

        myRenderer = gameObject.GetComponent<Text>();
        playerRenderer = myPlayer.GetComponent<SpriteRenderer>();
    }

    // As the absolute last thing, after all visual changes from everything else are done (thereby minimizing delay)...
    private void LateUpdate()
    {
        // ...set your color to be the same as the player's.
        myRenderer.color = playerRenderer.color;
    }
}
