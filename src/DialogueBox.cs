using UnityEngine;
using UnityEngine.UI;

public class DialogueBox : MonoBehaviour
{
    public GameObject speakerBox;
    Speaker mySpeaker;

    Image myImage;

    // Start is called before the first frame update
    void Start()
    {
        mySpeaker = speakerBox.GetComponent<Speaker>();
        myImage = gameObject.GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        // The box is hidden whenever the speaker has nothing queued, so an empty toSpeak array
        // means no dialogue.
        if (mySpeaker.toSpeak.Length == 0)
            myImage.enabled = false;
        else
            myImage.enabled = true;
    }
}
