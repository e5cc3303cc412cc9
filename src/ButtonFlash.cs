using UnityEngine;

public class ButtonFlash : MonoBehaviour
{
    public GameObject myPlayer;
    FakePlayer myFake;

    // Start is called before the first frame update
    void Start()
    {
        myFake = myPlayer.GetComponent<FakePlayer>();
    }

    private void OnMouseEnter() // Also applied if the mouse is held down when the scene starts
    {
        // Hovering this button sets the player's "powered" animator flag, and leaving it clears
        // the flag again.
        myFake.myAnimator.SetBool("powered", true);
        Debug.Log("Mouseover");
    }

    private void OnMouseExit()
    {
        myFake.myAnimator.SetBool("powered", false);
    }
}
