/*
 * On the first player entry, loads its lines into the Speaker and turns off the player's controls.
 * Update turns the controls back on once the Speaker has emptied toSpeak. turnedOn and turnedOff
 * make each of those steps happen only once per instance.
 */
using UnityEngine;

public class TriggerDialogue : MonoBehaviour
{
    public string[] myText0;
	public string[] emotions;
	public float[] tones;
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

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.CompareTag("Player") && !turnedOn)
		{
			speakerScript.Reset();
			speakerScript.toSpeak = myText0;
			speakerScript.emotions = emotions;
			speakerScript.tones = tones;
			speakerScript.letterDelay = letterDelay;
			turnedOn = true;
			// The controller is taken from the entering collider and kept, so Update can restore
			// controls later.
			myPlayerController = other.GetComponent<PlayerController>();
			myPlayerController.workingControls = false;
		}
    }
	void Update()
	{
		// The check needs turnedOn as well, since toSpeak may already be empty before this trigger
		// has fired.
		if(turnedOn && !turnedOff && speakerScript.toSpeak.Length <= 0)
		{
			turnedOff = true;
			myPlayerController.workingControls = true;
		}
	}
}
