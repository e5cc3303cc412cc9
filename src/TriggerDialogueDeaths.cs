/*
 * Runs one dialogue when the player first enters this 2D trigger. It picks one of four text,
 * emotion and tone sets by the static death count, hands that set to the Speaker on whoSpeaks, and
 * turns the player's controls off. Update then polls the Speaker and turns the controls back on
 * once its toSpeak array is empty. Start must run before any trigger so that speakerScript is set.
 */
using UnityEngine;

public class TriggerDialogueDeaths : MonoBehaviour
{
    public string[] myText0;
    public string[] emotions0;
    public float[] tones0;
    public string[] myText1;
    public string[] emotions1;
    public float[] tones1;
    public string[] myText2;
    public string[] emotions2;
    public float[] tones2;
    public string[] myText3;
    public string[] emotions3;
    public float[] tones3;
    public float letterDelay;
    public GameObject whoSpeaks;
    private Speaker speakerScript;
    private bool turnedOn;
    /// <summary>
    /// Set true once the controls are restored and never cleared here, so the dialogue runs only
    /// once.
    /// </summary>
    public bool turnedOff;
    private PlayerController myPlayerController;


    // Start is called before the first frame update
    void Start()
    {
        speakerScript = whoSpeaks.GetComponent<Speaker>();
    }

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.CompareTag("Player") && !turnedOn) {
            int textIndex = PlayerHealth.numDeaths;
            speakerScript.Reset();
            // The death count picks the set: 0 or less uses set 0, 1 uses set 1, 2 uses set 2, and
            // 3 or more (for example 5) uses set 3.
            if (textIndex <= 0) { speakerScript.toSpeak = myText0; speakerScript.emotions = emotions0; speakerScript.tones = tones0; }
            else if (textIndex <= 1) { speakerScript.toSpeak = myText1; speakerScript.emotions = emotions1; speakerScript.tones = tones1; }
            else if (textIndex <= 2) { speakerScript.toSpeak = myText2; speakerScript.emotions = emotions2; speakerScript.tones = tones2; }
            else { speakerScript.toSpeak = myText3; speakerScript.emotions = emotions3; speakerScript.tones = tones3; }
            speakerScript.letterDelay = letterDelay;
            // Latching turnedOn makes later overlaps do nothing and tells Update to start polling.
            turnedOn = true;
            myPlayerController = other.GetComponent<PlayerController>();
            myPlayerController.workingControls = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Polled every frame, and turnedOff stops the restore from repeating.
        if (turnedOn && !turnedOff && speakerScript.toSpeak.Length <= 0) {
            turnedOff = true;
            myPlayerController.workingControls = true;
        }
    }
}
