/*
 * Runs the final ending when the player stands in the trigger with Shift down and no speech is
 * pending. It records level 4's results, folds them into the run-wide perfection flag, and plays
 * either the success or the failure scene. Both scenes move the camera's follow target, load a
 * long narration into the Speaker and mark the player controller finished, a flag FailurePath
 * later checks. While the narration plays, Update widens the camera each frame. Once it ends,
 * success sets the world light and health bar animator flags and calls FadeMusic; failure gives
 * controls back and starts the boss fight.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EndL4 : MonoBehaviour {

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

	private string[] narration;
	private string[] emotions;
	private float[] tones;

	public Cinemachine.CinemachineVirtualCamera myCam;
	public Transform camStand;

	public float camScroll; // the speed at which the camera should zoom away
	public float camMax; // the field of view where the camera should stop zooming

	public GameObject mySpirit;
	private Animator SpiritAnimator;
	public GameObject mySpiritCore;
	public GameObject worldLight;
	public GameObject realCam; //the camera that has the brighten bool
	public Image healthBar;
	public AudioClip failureSound;


	// Use this for initialization
	void Start () {
        myPlayerController = myPlayer.GetComponent<PlayerController> ();
		myPlayerHealth = myPlayer.GetComponent<PlayerHealth> ();
		speakerScript = mySpeaker.GetComponent<Speaker> ();
		myAnimator = gameObject.GetComponent<Animator> ();

		SpiritAnimator = mySpirit.GetComponent<Animator> ();
		// Placeholders only; the trigger replaces narration and emotions, and sets tones, before
		// anything reaches the Speaker.
		emotions = new string[]{"default","default","default","default","default","default","default","default","default","default"};
		narration = new string[]{
			"ENDINGS ARE A WORK IN PROGRESS"
		};
	}

    void OnTriggerStay2D(Collider2D other) {
		if (other.CompareTag ("Player")) {
			if (shiftDown)
            {
				// The ending starts only once the Speaker has no lines queued, and only once.
				if (!finished && speakerScript.toSpeak.Length == 0) {
					finished = true;
                    // Marks the controller finished, the flag FailurePath waits for before it
                    // reacts.
                    myPlayerController.finished = true;

					// Health is refilled for both outcomes; success then raises both limits
					// further.
					myPlayerHealth.health = myPlayerHealth.maxHealth;
					turnOffPlayer ();

					// DATASAVER
					DataSaver.l4b = myPlayerHealth.numBaubles;
					DataSaver.l4d = PlayerHealth.numDeaths;
					bool baublesBool = myPlayerHealth.numBaubles >= totalBaubles;
					bool deathsBool = PlayerHealth.numDeaths <= 0;
					DataSaver.baublesPerf = DataSaver.baublesPerf && baublesBool;
					DataSaver.deathsPerf = DataSaver.deathsPerf && deathsBool;
					DataSaver.l4p = baublesBool && deathsBool;
					// Unlike the earlier levels, perfection is folded in before the branch, so
					// success needs both the run's earlier perfection and this level's.
					DataSaver.perfection = DataSaver.perfection && DataSaver.l4p;

					// Both outcomes move the camera to camStand before the narration starts.
					myCam.Follow = camStand;
					if (DataSaver.perfection) {
						GetComponent<AudioSource> ().Play ();
						narration = new string[]{
							"Aha! Back, shadows! Your time is over!",
							"...",
							"...",
							"Wait... It actually worked.",
							"You did it.",
							"You saved this whole broken world.",
							"...",
							"I really didn't think you could do it.",
							"...",
							"I'm proud of you, Keith. I want you to know that.",
							"We make a good team, you and I.",
							"You're beautiful, Keith. A flawless alabaster statue. The light on the clouds at dawn.",
							"We're perfect for each other.",
							"...",
							"I think I'm going to stick with you, Keith.",
							"I think we have a radiant future ahead of us.",
							"Let's never be apart again.",
							"Keith, my perfect child...",
							"I don't think I'm ever going to let you go."
						};
						emotions = new string[]{	"startled",	"default",	"default",	"default","proud",		"proud",	"proud",	"resigned",	"proud",
											"proud",		"proud",	"proud",	"proud",	"default",	"proud",	"point",	"proud",	"keith","proud"};
						// Each tone lines up with a narration line, and every zero falls on a
						// "..." line.
						tones = new float[]{		1.3f	,	0,		0,		1,		1,		1,		0,		1,		0,
											1.1f,		1,		1.1f,		1,		0,		1.1f,		1.1f,		1.1f,		1,		0.95f};

						DataSaver.ending = 1;
						myPlayerHealth.maxHealth = 10000;
						myPlayerHealth.health = 10000;
						realCam.GetComponent<Animator> ().SetBool ("brighten", true);
						myAnimator.SetBool ("lit", true);
						
					} else {
						AudioSource mySound = gameObject.GetComponent<AudioSource> ();
						mySound.clip = failureSound;
						mySound.loop = false;
						mySound.Play ();
						// Picks the blame. Any imperfect earlier level quotes the stored shame
						// text; otherwise the failure came from this level, so it was either a
						// death or missed sparks, tested in that order.
						if (!DataSaver.l1p || !DataSaver.l2p || !DataSaver.l3p) {							
							narration = new string[]{
								"Aha! Back, shadows! Your time is over!",
								"...",
								"...",
								"Wait... What happened?",
								"The beacon went out.",
								"...",
								"I think...",
								"I think it must be because you " + DataSaver.shame + ".",
								"That means it's all your fault, Keith.",
								"You were too weak.",
								"...",
								"Head back home, Keith. There's nothing left for you here.",
								"Go. Down the stairs.",
								"You failed.",
								"...",
								"...",
								"...",
								"What are you still here for?",
								"Do you think you can change something?",
								"You've already screwed it all up.",
								"Don't look at me. This isn't my fault."
							};
						} else if (!deathsBool) {
							narration = new string[]{
								"Aha! Back, shadows! Your time is over!",
								"...",
								"...",
								"Wait... What happened?",
								"The beacon went out.",
								"...",
								"I think...",
								"I think it must be because you wasted time dying on the way up here.",
								"That means it's all your fault, Keith.",
								"You were too weak.",
								"...",
								"Head back home, Keith. There's nothing left for you here.",
								"Go. Down the stairs.",
								"You failed.",
								"...",
								"...",
								"...",
								"What are you still here for?",
								"Do you think you can change something?",
								"You've already screwed it all up.",
								"Don't look at me. This isn't my fault."
							};
						} else {
							narration = new string[]{
								"Aha! Back, shadows! Your time is over!",
								"...",
								"...",
								"Wait... What happened?",
								"The beacon went out.",
								"...",
								"I think...",
								"I think it must be because there are still some sparks you missed around this tower.",
								"That means it's all your fault, Keith.",
								"You were too weak.",
								"...",
								"Head back home, Keith. There's nothing left for you here.",
								"Go. Down the stairs.",
								"You failed.",
								"...",
								"...",
								"...",
								"What are you still here for?",
								"Do you think you can change something?",
								"You've already screwed it all up.",
								"Don't look at me. This isn't my fault."
							};
						}
						// Shared by all three failure scripts, which each have 21 lines, with
						// tones of zero on the "..." lines.
						emotions = new string[]{	"startled",	"default",	"default",	"default","cross",	"think",	"think",	"cross",	"keith",
												"keith",	"keith",	"cross",	"cross",	"cross",	"cross",	"cross",	"cross",	"cross",	"cross",	"resigned",	"cross"};
						tones = new float[]{		1.3f	,	0,		0,		1,		1,		0,		0.9f,	1.2f,	0.7f,	0.7f,
												0,		1.1f,		1,		0.9f,	0,		0,		0,		1.1f,		1.2f,		1,		1};

                        mySpiritCore.GetComponent<SpiritFollows> ().mode = 1;

						myAnimator.SetTrigger ("fizzle");
					}
					DataSaver.perfection = DataSaver.perfection && DataSaver.l4p;

                    speakerScript.Reset ();
					speakerScript.toSpeak = narration;
					speakerScript.emotions = emotions;
					speakerScript.tones = tones;
					speakerScript.letterDelay = letterDelay;
				
				}
			}
		}
	}


	void Update () {
		// Shift counts as down from its press until its release, so a press made in a frame with no
		// physics step still reaches OnTriggerStay2D.
		if (Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift)) {
			shiftDown = true;
		} else if (Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.RightShift)) {
			shiftDown = false;
		}
		if (finished) {
			if (speakerScript.toSpeak.Length == 0) {
				// Only the success branch sets ending to 1; any other value takes the failure
				// path.
				if (DataSaver.ending == 1) {
                    worldLight.GetComponent<Animator> ().SetBool ("leveling", true);
                    healthBar.GetComponent<Animator> ().SetBool ("brighten", true);
                    myPlayer.GetComponent<PlayerSound> ().FadeMusic ();
				} else {
					// Undoes turnOffPlayer so the player can move for the boss fight; these calls
					// repeat every frame while the queue stays empty.
					myPlayerController.workingControls = true;
					mySpirit.GetComponent<BossFight> ().fighting = true;
				}
			} else {
                // While lines remain, the field of view grows by camScroll per frame, not per
                // second, and stops at camMax: starting at 60 with camScroll 0.5 and camMax 90, it
                // reaches 90 after 60 frames.
                float fieldOfView = myCam.m_Lens.FieldOfView;
                myCam.m_Lens.FieldOfView = Mathf.Min(fieldOfView + camScroll, camMax);
			}
		}
	}

    public void turnOffPlayer() {
		myPlayerController.workingControls = false;
	}
}
