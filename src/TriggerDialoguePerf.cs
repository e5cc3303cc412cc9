/*
 * Chooses a dialogue from two static DataSaver flags on the player's first entry and loads it into
 * the Speaker on whoSpeaks. It then locks the player's controls until the Speaker's toSpeak array
 * runs empty.
 */
using UnityEngine;

public class TriggerDialoguePerf : MonoBehaviour
{
    /// <summary>
    /// Holds the chosen set between the flag check and the hand-off to the Speaker.
    /// </summary>
    string[] narration;
    string[] emotions;
    float[] tones;
    public string[] myTextPerf;
    public string[] emotionsPerf;
    public float[] tonesPerf;
    public string[] myTextDeaths;
    public string[] emotionsDeaths;
    public float[] tonesDeaths;
    public string[] myTextBaubles;
    public string[] emotionsBaubles;
    public float[] tonesBaubles;
    public float letterDelay;
    public GameObject whoSpeaks;
    private Speaker speakerScript;
    private bool turnedOn;
    public bool turnedOff;
    private PlayerController myPlayerController;


    // Start is called before the first frame update
    void Start()
    {
        speakerScript = whoSpeaks.GetComponent<Speaker>();
    }

    private void OnTriggerEnter2D(Collider2D other) {
        if (other.CompareTag("Player") && !turnedOn) {
            // The checks run in order. If the deaths flag is false, the deaths set is used
            // whatever the baubles flag is. If deaths is true but baubles is false, the baubles
            // set is used. Only when both are true is the Perf set used.
            if (!DataSaver.deathsPerf) { narration = myTextDeaths; emotions = emotionsDeaths; tones = tonesDeaths; }
            else if (!DataSaver.baublesPerf) { narration = myTextBaubles; emotions = emotionsBaubles; tones = tonesBaubles; }
            else { narration = myTextPerf; emotions = emotionsPerf; tones = tonesPerf; }
            speakerScript.Reset();
            speakerScript.toSpeak = narration;
            speakerScript.emotions = emotions;
            speakerScript.tones = tones;
            speakerScript.letterDelay = letterDelay;
            // Latching turnedOn means the flags are read only on the first entry.
            turnedOn = true;
            myPlayerController = other.GetComponent<PlayerController>();
            myPlayerController.workingControls = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Polled every frame, and turnedOff makes the restore happen once.
        if (turnedOn && !turnedOff && speakerScript.toSpeak.Length <= 0) {
            turnedOff = true;
            myPlayerController.workingControls = true;
        }
    }
}
