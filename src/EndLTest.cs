/*
 * Ends level 1 with the same Shift-in-trigger ending as the later levels. It runs once, records
 * level 1's sparks and deaths in DataSaver, picks a reaction from this level and the run so far,
 * and sets the shame text that later levels quote. When the Speaker has read every line, Update
 * resets the static death counter and loads the scene named by nextLevel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndLTest : MonoBehaviour {

	public GameObject myPlayer;
	private PlayerController myPlayerController;
	private PlayerHealth myPlayerHealth;
	public float totalBaubles;

	public float letterDelay;

	public GameObject mySpeaker;
	private Speaker speakerScript;

	private Animator myAnimator;
	private bool finished;
	private bool shiftDown;

	/// <summary>
	/// Scene name passed to SceneManager.LoadScene once the narration ends.
	/// </summary>
	public string nextLevel;
	private string[] narration;

	// Use this for initialization
	void Start () {
		myPlayerController = myPlayer.GetComponent<PlayerController> ();
		myPlayerHealth = myPlayer.GetComponent<PlayerHealth> ();
		speakerScript = mySpeaker.GetComponent<Speaker> ();

		myAnimator = gameObject.GetComponent<Animator> ();
	}


	void OnTriggerStay2D(Collider2D other) {
		if (other.CompareTag ("Player")) {
			if (shiftDown) {
				if (!finished) {
					finished = true;
					myPlayerHealth.health = myPlayerHealth.maxHealth;
					turnOffPlayer ();
					myAnimator.SetBool ("lit", true);

					// DATASAVER
					DataSaver.l1b = myPlayerHealth.numBaubles;
					DataSaver.l1d = PlayerHealth.numDeaths;
					bool baublesBool = myPlayerHealth.numBaubles >= totalBaubles;
					bool deathsBool = PlayerHealth.numDeaths <= 0;
					DataSaver.baublesPerf = DataSaver.baublesPerf && baublesBool;
					DataSaver.deathsPerf = DataSaver.deathsPerf && deathsBool;
					DataSaver.l1p = baublesBool && deathsBool;

					// Both perfect-level reactions leave shame untouched, so an earlier failure
					// stays on record.
					if (DataSaver.l1p) {
						if (DataSaver.perfection) {
							narration = new string[]{
								"Nicely done, man. Great work. I mean it.",
								"I can sense we'll go far together."
							};
						} else {
							narration = new string[]{
								"You did good on this run, I guess.",
								"But still, remember that time you " + DataSaver.shame + "? I certainly do.",
								"I don't think you've redeemed yourself just yet."
							};
						}
					} else if (DataSaver.perfection) {
						// Reached when only this level broke the run; shame records which check
						// failed.
						if (!deathsBool) {
							if (!baublesBool) {
								narration = new string[]{
									"Ugh, that was a disaster.",
									"And I had such high hopes for this level...",
									"Sigh."
								};
								DataSaver.shame = "absolutely screwed up level 1";
							} else {
								narration = new string[]{
									"Damn! You were doing so well up until now.",
									"You just had to go and die, didn't you?",
									"I'm disappointed in you."
								};
								DataSaver.shame = "died a while back";
							}
						} else {
							narration = new string[]{
								"Dude...",
								"You left some flames behind.",
								"Didn't you hear a word I said?",
								"And you were doing so well until now."
							};
							DataSaver.shame = "didn't collect all the flames like I asked";
						}
					} else if (!deathsBool) {
						if (!baublesBool) {
							narration = new string[]{
								"Ugh, that was a disaster.",
								"I guess I should be used to it by now...",
								"Sigh."
							};
							DataSaver.shame = "absolutely screwed up level 1";
						} else {
							narration = new string[]{
								"You died, Keith.",
								"You've got to get better at this.",
								"Every time we delay, more people are consumed by the shadows.."
							};
							DataSaver.shame = "died a while back";
						}
					} else {
						narration = new string[]{
							"Well, I guess I should expect this by now.",
							"You've got to get all the flames, man. I mean it.",
							"The world hangs in the balance."
						};
						DataSaver.shame = "didn't collect all the flames like I asked";
					}
					// Updated after the branch, so the branch saw the run's state from before this
					// level.
					DataSaver.perfection = DataSaver.perfection && DataSaver.l1p;
					// DATASAVER

					speakerScript.Reset ();
					speakerScript.toSpeak = narration;
					// Only the lines and the delay are set here; the Speaker's emotions and tones
					// are left as they are.
					speakerScript.letterDelay = letterDelay;
				}
			}
		}
	}


	void Update () {
		// Shift counts as down from its press until its release, so a press made in a frame with no
		// physics step still reaches OnTriggerStay2D.
		if (Input.GetKeyDown (KeyCode.LeftShift)) {
			shiftDown = true;
		} else if (Input.GetKeyUp (KeyCode.LeftShift)) {
			shiftDown = false;
		}
		if (speakerScript.toSpeak.Length == 0 && finished) {
            // Resetting the static counter makes the next level's numDeaths <= 0 check count only
            // deaths in that level.
            PlayerHealth.numDeaths = 0;
            SceneManager.LoadScene(nextLevel);
        }
	}

    public void turnOffPlayer() {
		myPlayerController.workingControls = false;
	}
}
