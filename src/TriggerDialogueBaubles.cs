/*
 * Works as a one-shot dialogue trigger that fires only when the player's bauble count lies between
 * baubleMin and baubleMax, both included. It then keeps the controls off until the Speaker has
 * emptied toSpeak.
 */
using UnityEngine;

public class TriggerDialogueBaubles : MonoBehaviour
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
	private PlayerHealth myPlayerHealth;
	public int baubleMin;
	public int baubleMax;

    // Start is called before the first frame update
    void Start()
    {
        speakerScript = whoSpeaks.GetComponent<Speaker>();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.CompareTag("Player") && !turnedOn)
		{
			myPlayerHealth = other.GetComponent<PlayerHealth>();
			// A player outside the range leaves turnedOn false, so the trigger can still fire on a
			// later entry. With min 2 and max 4 it fires at 2, 3 or 4 baubles.
			if(myPlayerHealth.numBaubles >= baubleMin && myPlayerHealth.numBaubles <= baubleMax)
			{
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
    }
	void Update()
	{
		// Turns the controls back on once, after this trigger's lines have been used up.
		if(turnedOn && !turnedOff && speakerScript.toSpeak.Length <= 0)
		{
			turnedOff = true;
			myPlayerController.workingControls = true;
		}
	}
}
