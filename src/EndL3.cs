/*
 * Ends the level when the player stands in this trigger and Shift is down. It runs once: it
 * refills health, locks controls, sets its own lit animation and records the level's sparks and
 * deaths in DataSaver's static fields. It then picks a spoken reaction from this level's result
 * and the run's earlier record and hands the lines to the Speaker. Update waits until the
 * Speaker's queue is empty, writes the int, bool and string save files, then starts the player's
 * leveling animation. Start must have resolved the component fields before either callback uses
 * them.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class EndL3 : MonoBehaviour {

	public GameObject myPlayer;
	private PlayerController myPlayerController;
	private PlayerHealth myPlayerHealth;
	/// <summary>
	/// Spark count needed for a perfect level; it is compared with numBaubles using &gt;=, so
	/// collecting this many or more counts.
	/// </summary>
	public float totalBaubles;

	public float letterDelay;

	public GameObject mySpeaker;
	private Speaker speakerScript;

	private Animator myAnimator;
	private bool finished;
	/// <summary>
	/// Set and cleared only in Update and read only in OnTriggerStay2D.
	/// </summary>
	private bool shiftDown;

	private string[] narration;
	private string[] emotions;
	private float[] tones;

	/// <summary>
	/// Phrases indexed by death count, with every count from nine upward sharing the last entry.
	/// </summary>
	private string[] deathNumbers;

	// Use this for initialization
	void Start () {
		myPlayerController = myPlayer.GetComponent<PlayerController> ();
		myPlayerHealth = myPlayer.GetComponent<PlayerHealth> ();
		speakerScript = mySpeaker.GetComponent<Speaker> ();

		myAnimator = gameObject.GetComponent<Animator> ();

		deathNumbers = new string[]{"<GLITCH IN THE MATRIX>",""," twice",
			" three times"," four times"," five times"," six times"," seven times"," eight times"," too many times to count"
		};
	}


	/// <summary>
	/// Stay rather than Enter, so Shift is checked every physics step while the player stands
	/// inside; Update keeps it down until its release, so a press is seen even if no physics step
	/// falls on that frame.
	/// </summary>
	void OnTriggerStay2D(Collider2D other) {
		if (other.CompareTag ("Player")) {
            if (shiftDown) {
                // This guard makes the whole ending run once, even though the trigger keeps firing
                // every physics step while the player stays inside.
                if (!finished) {
				    finished = true;
				    myPlayerHealth.health = myPlayerHealth.maxHealth;
				    turnOffPlayer ();
				    myAnimator.SetBool ("lit", true);
				    GetComponent<AudioSource> ().Play ();

                    // DataSaver
                    DataSaver.l3b = myPlayerHealth.numBaubles;
                    DataSaver.l3d = PlayerHealth.numDeaths;
                    // A perfect level needs at least totalBaubles sparks and no deaths. For
                    // example, 11 of 12 sparks with 0 deaths makes baublesBool false, so l3p is
                    // false and baublesPerf turns false for the rest of the run, while deathsPerf
                    // keeps its old value.
                    bool baublesBool = myPlayerHealth.numBaubles >= totalBaubles;
                    bool deathsBool = PlayerHealth.numDeaths <= 0;
                    DataSaver.baublesPerf = DataSaver.baublesPerf && baublesBool;
                    DataSaver.deathsPerf = DataSaver.deathsPerf && deathsBool;
                    DataSaver.l3p = baublesBool && deathsBool;
                    DataSaver.onLevel = 4;

                    // The branch reads DataSaver.perfection before it is updated below, so it
                    // reflects only earlier levels; a perfect level after an earlier slip takes
                    // the second reaction, which quotes the stored shame text.
                    if (DataSaver.l3p) {
                        if (DataSaver.perfection) {
                            narration = new string[]{
                                "Keith, I want you to know…",
                                "You may be the most exquisite Chosen One I’ve ever mentored.",
                                "We might actually be able to save this busted world.",
                                "I guess you really do see new things every day."
                            };
                            emotions = new string[]{"proud", "proud", "proud", "proud"};
                            tones = new float[]{1.1f, 1.1f, 1.2f, 1};
                        } else {
                            narration = new string[]{
                                "I guess you did good this time around.",
                                "But I still haven’t forgotten how you " + DataSaver.shame + ".",
                                "I don’t want you to forget, either.",
                                "Can you do that for me?"
                            };
                            emotions = new string[]{"proud", "think", "keith", "proud"};
                            tones = new float[]{1.1f, 1, 0.8f, 1.2f};
                        }
                    } else if (DataSaver.perfection) {
                        // Reached when the run was perfect until now but this level was not; the
                        // reaction depends on which of the two checks failed.
                        if (!deathsBool) {
                            if (!baublesBool) {
                                narration = new string[]{
                                    "Well, that was pathetic.",
                                    "What prophecy are we trying to fulfill again?",
                                    "I bet it didn’t predict that pitiable display.",
                                    "And I really thought you would be the one.",
                                    "Shame..."
                                };
                                emotions = new string[]{"cross", "think", "sarcastic", "resigned", "resigned"};
                                tones = new float[]{1, 1.1f, 1, 1, 0.9f};
                                DataSaver.shame = "made such a mess of things yesterday";
                            } else {
                                narration = new string[]{
                                    "Well, you finally died.",
                                    "Shame.",
                                    "I thought you might actually have it in you for once.",
                                    "I guess nothing ever really changes."
                                };
                                emotions = new string[]{"cross", "resigned", "resigned", "resigned"};
                                tones = new float[]{1, 0.9f, 1.1f, 1};
                                // numDeaths is above zero in this branch, so the clamped index
                                // lies between 1 and 9: two deaths give deathNumbers[2] and "died
                                // twice yesterday", and twelve deaths give index 9.
                                DataSaver.shame = "died" + deathNumbers[Mathf.Min(PlayerHealth.numDeaths, 9)] + " yesterday";
                            }
                        } else {
                            narration = new string[]{
                                "Keith…",
                                "Quick question…",
                                "Do you remember me telling you to collect every single spark?",
                                "Don’t even answer that.",
                                "You didn’t remember."
                            };
                            emotions = new string[]{"default", "think", "think", "cross", "cross"};
                            tones = new float[]{0.9f, 0.9f, 1.1f, 1, 0.9f};
                            DataSaver.shame = "left light behind yesterday";
                        }
                    } else if (!deathsBool) {
                        if (!baublesBool) {
                            narration = new string[]{
                                "Really?",
                                "First you " + DataSaver.shame + ", and now you completely screw up this quest?",
                                "You died" + deathNumbers[Mathf.Min(PlayerHealth.numDeaths, 9)] + ", man.",
                                "Why are you doing this to me?",
                                "Why are you doing this to yourself?"
                            };
                            emotions = new string[]{"frustrated", "frustrated", "frustrated", "cross", "sad"};
                            tones = new float[]{1.2f, 1.2f, 1.1f, 1.1f, 1};
                            // Overwritten only after the narration above has embedded the old
                            // value, so this reaction quotes the earlier failure while the next
                            // level will quote this one.
                            DataSaver.shame = "made such a mess of things yesterday";
                        } else {
                            narration = new string[]{
                                "Keith, do you think this is fun?",
                                "You died" + deathNumbers[Mathf.Min(PlayerHealth.numDeaths, 9)] + ", man.",
                                "Do you enjoy dying and starting over?",
                                "I’m really starting to think you must."
                            };
                            emotions = new string[]{"cross", "frustrated", "cross", "sarcastic"};
                            tones = new float[]{1.2f, 1.2f, 1.1f, 1};
                            DataSaver.shame = "died" + deathNumbers[Mathf.Min(PlayerHealth.numDeaths, 9)] + " yesterday";
                        }
                    } else {
                        narration = new string[]{
                            "Really?",
                            "First you " + DataSaver.shame + ", and now you refuse to collect all the sparks today?",
                            "Why are you doing this to me?",
                            "Why are you doing this to yourself?"
                        };
                        emotions = new string[]{"frustrated", "frustrated", "cross", "sad"};
                        tones = new float[]{1.2f, 1.2f, 1.1f, 1};
                        DataSaver.shame = "left light behind yesterday";
                    }
                    // Folded in only after the branches, which needed the value from before this
                    // level.
                    DataSaver.perfection = DataSaver.perfection && DataSaver.l3p;

                    // Reset comes before the new arrays are assigned; every branch gives emotions
                    // and tones exactly one entry per narration line.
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
		// Becomes true once the Speaker has run through every line after the ending fired; it
		// stays true on later frames, so this block repeats each frame while it holds.
		if (speakerScript.toSpeak.Length == 0 && finished) {
            // Entry positions form the save layout: sparks and deaths in pairs for levels 1 to 4,
            // then the static death counter, then the level to resume, which was set to 4 above.
            int[] intData = new int[]{DataSaver.l1b, DataSaver.l1d, DataSaver.l2b, DataSaver.l2d, DataSaver.l3b, DataSaver.l3d, DataSaver.l4b, DataSaver.l4d, PlayerHealth.numDeaths, DataSaver.onLevel};
            BinaryFormatter formatter = new BinaryFormatter();
            // FileMode.Create replaces any earlier file of the same name.
            FileStream intFile = new FileStream(Application.persistentDataPath + "/intSave.luminous", FileMode.Create);
            formatter.Serialize(intFile, intData);
            intFile.Close();

            // Perfection flags in this order: the whole run, levels 1 to 4, then the run-wide
            // spark and death flags.
            bool[] boolData = new bool[]{DataSaver.perfection, DataSaver.l1p, DataSaver.l2p, DataSaver.l3p, DataSaver.l4p, DataSaver.baublesPerf, DataSaver.deathsPerf};
            FileStream boolFile = new FileStream(Application.persistentDataPath + "/boolSave.luminous", FileMode.Create);
            formatter.Serialize(boolFile, boolData);
            boolFile.Close();

            // Holds the shame text chosen above, so it is stored alongside the numbers.
            string[] stringData = new string[]{DataSaver.shame};
            FileStream stringFile = new FileStream(Application.persistentDataPath + "/stringSave.luminous", FileMode.Create);
            formatter.Serialize(stringFile, stringData);
            stringFile.Close();

			// The player's leveling flag is set only after all three files have been written and
			// closed.
			myPlayer.GetComponent<Animator> ().SetBool ("leveling", true);
        }
	}
	/// <summary>
	/// Only disables input on the player controller; nothing in this class turns it back on.
	/// </summary>
	public void turnOffPlayer() {
		myPlayerController.workingControls = false;
	}
}
