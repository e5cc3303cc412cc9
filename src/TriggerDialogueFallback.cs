/*
 * Plays one dialogue set the first time the player enters this trigger, but only after the
 * TriggerDialogue on gottenTo reports turnedOff. The player's controls stay off while the Speaker
 * talks and come back on once its toSpeak array is empty.
 */
using UnityEngine;

public class TriggerDialogueFallback : MonoBehaviour
{
    public string[] myText0;
    public string[] emotions;
    public float[] tones;
    public float letterDelay;
    public GameObject whoSpeaks;
    private Speaker speakerScript;
    private bool turnedOn;
    private bool turnedOff;
    private PlayerController myPlayerController;
    public GameObject gottenTo;
    private TriggerDialogue gottenScript;


    // Start is called before the first frame update
    void Start()
    {
        speakerScript = whoSpeaks.GetComponent<Speaker>();
        gottenScript = gottenTo.GetComponent<TriggerDialogue>();
    }

    private void OnTriggerEnter2D(Collider2D other) {
        // If the other dialogue has not finished, entry is ignored and turnedOn stays false, so a
        // later entry can still start this one.
        if (other.CompareTag("Player") && !turnedOn && gottenScript.turnedOff) {
            speakerScript.Reset();
            speakerScript.toSpeak = myText0;
            speakerScript.emotions = emotions;
            speakerScript.tones = tones;
            speakerScript.letterDelay = letterDelay;
            turnedOn = true;
            myPlayerController = other.GetComponent<PlayerController>();
            myPlayerController.workingControls = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Polled each frame, and turnedOff makes the controls come back only once.
        if (turnedOn && !turnedOff && speakerScript.toSpeak.Length <= 0) {
            turnedOff = true;
            myPlayerController.workingControls = true;
        }
    }
}
