/*
 * Ends the first level at a beacon. It fires once, when the player is in its trigger with Shift
 * held and the Speaker has nothing queued. It then restores the player's health, disables their
 * controls, lights the beacon and plays its sound. It records the level's counts and perfection
 * flags in DataSaver and gives the Speaker lines chosen from this level's result and the run's
 * earlier perfection. Update tracks Shift for the trigger callback; after that speech runs out, it
 * writes the three save files and sets the player's "leveling" animator flag.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class EndL1 : MonoBehaviour
{
    public GameObject myPlayer;
    PlayerController myPlayerController;
    PlayerHealth myPlayerHealth;

    /// <summary>
    /// Compared with the player's integer bauble count; reaching this value counts as collecting
    /// them all.
    /// </summary>
    public float totalBaubles;
    /// <summary>
    /// Copied to the Speaker along with the narration.
    /// </summary>
    public float letterDelay;

    public GameObject mySpeaker;
    Speaker speakerScript;

    Animator myAnimator;

    /// <summary>
    /// Set on the first step that qualifies. It keeps the beacon from firing twice and turns on the
    /// save block in Update.
    /// </summary>
    bool finished;
    /// <summary>
    /// Written in Update and read in OnTriggerStay2D.
    /// </summary>
    bool shiftDown;

    /// <summary>
    /// Narration lines, with their emotion names and tone values, handed to the Speaker together.
    /// </summary>
    string[] narration;
    string[] emotions;
    float[] tones;

    // Start is called before the first frame update
    void Start()
    {
        myPlayerController = myPlayer.GetComponent<PlayerController>();
        myPlayerHealth = myPlayer.GetComponent<PlayerHealth>();
        speakerScript = mySpeaker.GetComponent<Speaker>();
        myAnimator = gameObject.GetComponent<Animator>();
    }

    /// <summary>
    /// Fires every physics step while the player overlaps the beacon; the key check then picks out
    /// the steps while Shift is down.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            if (shiftDown)
            {
                // The empty toSpeak check stops the beacon while other speech is still queued. If
                // the player stays in the trigger, it fires once that speech is done, as long as
                // Shift still counts as down.
                if (!finished && speakerScript.toSpeak.Length == 0)
                {
                    finished = true;

                    myPlayerHealth.health = myPlayerHealth.maxHealth; // Recover all your health up front.
                    turnOffPlayer();
                    myAnimator.SetBool("lit", true);
                    gameObject.GetComponent<AudioSource>().Play();

                    // Raw counts are stored even when the level is not perfect. Later saves carry
                    // them at int indices 0 and 1.
                    DataSaver.l1b = myPlayerHealth.numBaubles;
                    DataSaver.l1d = PlayerHealth.numDeaths;

                    // For example, with totalBaubles 10, holding 10 or 12 baubles gives true and 9
                    // gives false.
                    bool grabbedAll = myPlayerHealth.numBaubles >= totalBaubles; // As long as I have more than enough to open the door, I'll be good
                    // numDeaths is static and read as it stands, so any death counted before this
                    // point makes the level imperfect.
                    bool noDeaths = PlayerHealth.numDeaths <= 0;
                    // Here these run-wide flags can only stay as they are or turn false. For
                    // example, a level 1 run with all baubles but one death keeps baublesPerf true
                    // and makes deathsPerf false.
                    DataSaver.baublesPerf = (DataSaver.baublesPerf && grabbedAll);
                    DataSaver.deathsPerf = (DataSaver.deathsPerf && noDeaths);
                    DataSaver.l1p = grabbedAll && noDeaths;
                    // Saved at index 9 of the int file, so a later load puts 2 back into onLevel.
                    DataSaver.onLevel = 2;

                    // Figuring out which message to display
                    if (DataSaver.l1p) // If you perfect the level, you should still get perfection messages.
                    {
                        // perfection still holds its value from before this level, because it is
                        // updated only after the lines are chosen.
                        if (DataSaver.perfection)
                        {
                            narration = new string[] { "Well, you did it. Good work. I’m impressed.", "I can sense we’ll go far together.", "Keep it up, okay?" };
                            emotions = new string[] { "proud", "proud", "default" };
                            tones = new float[] { 1.1f, 1.1f, 1f };
                        }
                        else
                        {
                            narration = new string[] { "Hey, you broke the game.", "This dialogue is never meant to play.", "Good work, I guess?" };
                            emotions = new string[] { "startled", "frustrated", "resigned" };
                            tones = new float[] { 1.1f, 1.1f, 1.1f, 1.1f, 1.1f, 1.1f, 1.1f, 1.1f, 1.1f, 1.1f };
                            DataSaver.shame = "broke the game on the first level";
                        }
                    }
                    else
                    {
                        if (DataSaver.perfection)
                        {
                            // Among imperfect results, three cases each get their own lines and
                            // shame text: a death with missed baubles, a death alone, and missed
                            // baubles alone in the else branch.
                            if (!noDeaths)
                            {
                                if (!grabbedAll)
                                {
                                    narration = new string[] { "Well, that was a disaster.", "Not only did you waste time restarting, but you left sparks behind!", "This is embarrassing.", "At this rate, we’ll never redeem this world." };
                                    emotions = new string[] { "cross", "frustrated", "resigned", "sad" };
                                    tones = new float[] { 0.9f, 1.2f, 1.1f, 1f };
                                    // shame is saved with the run. EndL2 quotes it when the next
                                    // level is perfect but the run no longer is.
                                    DataSaver.shame = "screwed up on your very first mission";
                                }
                                else
                                {
                                    narration = new string[] { "Good run, I guess.", "Would have been better if you hadn’t needed to restart.", "We’d better hurry on to the next beacon. You’ve already wasted enough time." };
                                    emotions = new string[] { "sarcastic", "cross", "cross" };
                                    tones = new float[] { 1f, 1f, 1.1f };
                                    DataSaver.shame = "died on your very first quest";
                                }
                            }
                            else
                            {
                                narration = new string[] { "Keith…", "I’m pretty sure you left some sparks behind.", "Honestly, I’m disappointed.", "What if those flames end up meaning the difference between saving the world and dooming it?", "You need to think harder about these things." };
                                emotions = new string[] { "cross", "cross", "resigned", "sad", "cross" };
                                tones = new float[] { 0.8f, 0.9f, 1.1f, 1.1f, 1f };
                                DataSaver.shame = "left some sparks behind on your first quest";
                            }
                        }
                        else
                        {
                            // When perfection was already false before this level, all three
                            // imperfect results use the same lines and shame text.
                            if (!noDeaths)
                            {
                                if (!grabbedAll)
                                {
                                    narration = new string[] { "Hey, you broke the game.", "This dialogue is never meant to play.", "Good work, I guess?" };
                                    emotions = new string[] { "startled", "frustrated", "resigned" };
                                    tones = new float[] { 1.1f, 1.1f, 1.1f, 1.1f, 1.1f, 1.1f, 1.1f, 1.1f, 1.1f, 1.1f };
                                    DataSaver.shame = "broke the game on the first level";
                                }
                                else
                                {
                                    narration = new string[] { "Hey, you broke the game.", "This dialogue is never meant to play.", "Good work, I guess?" };
                                    emotions = new string[] { "startled", "frustrated", "resigned" };
                                    tones = new float[] { 1.1f, 1.1f, 1.1f, 1.1f, 1.1f, 1.1f, 1.1f, 1.1f, 1.1f, 1.1f };
                                    DataSaver.shame = "broke the game on the first level";
                                }
                            }
                            else
                            {
                                narration = new string[] { "Hey, you broke the game.", "This dialogue is never meant to play.", "Good work, I guess?" };
                                emotions = new string[] { "startled", "frustrated", "resigned" };
                                tones = new float[] { 1.1f, 1.1f, 1.1f, 1.1f, 1.1f, 1.1f, 1.1f, 1.1f, 1.1f, 1.1f };
                                DataSaver.shame = "broke the game on the first level";
                            }
                        }
                    }

                    // Example: perfection true and l1p false gives false, and no later level's
                    // update can turn it back to true.
                    DataSaver.perfection = (DataSaver.perfection && DataSaver.l1p);

                    // Reset is called before the new arrays are assigned. Once toSpeak is
                    // non-empty, the save in Update waits until it is empty again.
                    speakerScript.Reset();
                    speakerScript.toSpeak = narration;
                    speakerScript.emotions = emotions;
                    speakerScript.tones = tones;
                    speakerScript.letterDelay = letterDelay;
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Shift counts as down from its press until its release, so a press made in a frame with no
        // physics step still reaches OnTriggerStay2D.
        if (Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift))
        {
            shiftDown = true;
        }
        else if (Input.GetKeyUp(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.RightShift))
        {
            shiftDown = false;
        }
        // The block runs on every frame where finished is set and toSpeak is empty, so each such
        // frame rewrites the files and sets the flag again.
        if (speakerScript.toSpeak.Length == 0 && finished)
        {
            // Save all
            int[] theInts = { DataSaver.l1b, DataSaver.l1d, DataSaver.l2b, DataSaver.l2d, DataSaver.l3b, DataSaver.l3d, DataSaver.l4b, DataSaver.l4d, PlayerHealth.numDeaths, DataSaver.onLevel };

            // Int order must match DataReset's reads: bauble and death pairs for levels 1 to 4,
            // then total deaths, then onLevel.
            BinaryFormatter intFormatter = new BinaryFormatter();
            // FileMode.Create replaces any earlier save file.
            FileStream intFile = new FileStream(Application.persistentDataPath + "/intSave.luminous", FileMode.Create);
            intFormatter.Serialize(intFile, theInts);
            intFile.Close();

            // Bool order also matches DataReset: perfection, l1p to l4p, baublesPerf, deathsPerf.
            bool[] theBools = { DataSaver.perfection, DataSaver.l1p, DataSaver.l2p, DataSaver.l3p, DataSaver.l4p, DataSaver.baublesPerf, DataSaver.deathsPerf };

            FileStream boolFile = new FileStream(Application.persistentDataPath + "/boolSave.luminous", FileMode.Create);
            // One formatter writes all three files.
            intFormatter.Serialize(boolFile, theBools);
            boolFile.Close();

            string[] theStrings = { DataSaver.shame };

            FileStream stringFile = new FileStream(Application.persistentDataPath + "/stringSave.luminous", FileMode.Create);
            intFormatter.Serialize(stringFile, theStrings);
            stringFile.Close();

            // Sets the player's leveling flag only after all three files are written.
            myPlayer.GetComponent<Animator>().SetBool("leveling", true);
        }
    }

    /// <summary>
    /// Only clears workingControls; nothing in this class turns the controls back on.
    /// </summary>
    public void turnOffPlayer()
    {
        myPlayerController.workingControls = false;
    }
}
