/*
 * Once the final ending has marked the player controller finished, entering this trigger plays the
 * lines from its public fields, locks controls and records ending 2. When the Speaker finishes,
 * Update points the player at the failure scene and starts its leveling animation.
 */
using UnityEngine;

public class FailurePath : MonoBehaviour {

	public string[] myText0;
	public string[] emotions;

	public float letterDelay;
	public GameObject whoSpeaks;
	Speaker speakerScript;

	private bool activated;

	// Use this for initialization
	void Start () {
		speakerScript = whoSpeaks.GetComponent<Speaker> ();
	}

	private PlayerController myPlayerController;
	void OnTriggerEnter2D(Collider2D other) {
		if (other.CompareTag ("Player")) {
			myPlayerController = other.GetComponent<PlayerController>();
			// Entering before the ending has run does nothing.
			if (myPlayerController.finished) {
                
                speakerScript.Reset ();
				speakerScript.toSpeak = myText0;
				speakerScript.emotions = emotions;
				speakerScript.letterDelay = letterDelay;

				myPlayerController = other.GetComponent<PlayerController> ();
				myPlayerController.workingControls = false;
				activated = true;
				DataSaver.ending = 2;
			}
		}
	}

	// Update is called once per frame
	void Update () {
		if (speakerScript.toSpeak.Length <= 0 && activated) {
			myPlayerController.nextLevel = "Scene_Failure_Peace";
			myPlayerController.gameObject.GetComponent<Animator> ().SetBool ("leveling", true);
		}
	}
}
