using UnityEngine;
using UnityEngine.UI;

public class Spacebar : MonoBehaviour
{
    public GameObject speakerBox;
    private Speaker mySpeaker;
    private Image myImage;
    
    // Start is called before the first frame update
    void Start()
    {
        mySpeaker = speakerBox.GetComponent<Speaker>();
        myImage = gameObject.GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        // Shows the prompt only once the current line is fully spoken; at zero or mid-line it
        // stays hidden.
        if (mySpeaker.placeInDialogue == 0)
        {
            myImage.enabled = false;
        }
        else if (mySpeaker.placeInDialogue >= mySpeaker.toSpeak[mySpeaker.chunkOfDialogue].Length)
        {
            myImage.enabled = true;
        }
        else
        {
            myImage.enabled = false;
        }
    }
}
