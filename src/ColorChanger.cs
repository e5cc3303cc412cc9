using UnityEngine;

public class ColorChanger : MonoBehaviour
{
    GameObject myPlayer;
    SpriteRenderer myRenderer;

    SpriteRenderer playerRenderer;

    // Start is called before the first frame update
    void Start()
    {
        // Looks up the object by the exact name "Player"; renaming it in the scene leaves this
        // null and LateUpdate then throws.
        myPlayer = GameObject.Find("Player");

        myRenderer = gameObject.GetComponent<SpriteRenderer>();
        playerRenderer = myPlayer.GetComponent<SpriteRenderer>();
    }

    // As the absolute last thing, after all visual changes from everything else are done (thereby minimizing delay)...
    private void LateUpdate()
    {
        // ...set your color to be the same as the player's, but use your own alpha value.
        myRenderer.color = new Color(playerRenderer.color.r, playerRenderer.color.g, playerRenderer.color.b, myRenderer.color.a);
    }
}
