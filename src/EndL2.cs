/*
 * Ends the second level at a beacon, following the same flow as the first-level beacon. Shift held
 * inside the trigger fires it once, restoring health, disabling controls, lighting it and playing
 * its sound. It records level 2's counts and perfection flags in DataSaver and sets onLevel to 3.
 * The narration is chosen from this level's result and the run's earlier perfection; one line
 * quotes the shame text saved by an earlier level. After the Speaker's queue empties, Update
 * writes the three save files and sets the player's "leveling" animator flag.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class EndL2 : MonoBehaviour
{
    public GameObject myPlayer;
    PlayerController myPlayerController;
    PlayerHealth myPlayerHealth;

    /// <summary>
    /// Compared with the player's integer bauble count; reaching it counts as collecting them all.
    /// </summary>
    public float totalBaubles;
    public float letterDelay;

    public GameObject mySpeaker;
    Speaker speakerScript;

    /// <summary>
    /// The beacon's own Animator, used for the "lit" flag.
    /// </summary>
    Animator myAnimator;

    /// <summary>
    /// Keeps the beacon from firing twice and turns on the save block in Update.
    /// </summary>
    bool finished;
    /// <summary>
    /// Kept up to date by Update for the trigger callback.
    /// </summary>
    bool shiftDown;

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
    /// Fires every physics step while the player overlaps the beacon; only a step while Shift is
    /// down goes further.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            if (shiftDown)
            {
                // This only checks finished and does not check the Speaker's queue. It can fire
                // while earlier speech is queued, and its Reset and new arrays then replace what
                // the Speaker holds.
                if (!finished)
                {
                    finished = true;

                    myPlayerHealth.health = myPlayerHealth.maxHealth; // Recover all your health up front.
                    turnOffPlayer();
                    myAnimator.SetBool("lit", true);
                    gameObject.GetComponent<AudioSource>().Play();

                    // Stored at int indices 2 and 3 of the save, whatever the result.
                    DataSaver.l2b = myPlayerHealth.numBaubles;
                    DataSaver.l2d = PlayerHealth.numDeaths;

                    // For example, with totalBaubles 8, holding 8 gives true and 7 gives false.
                    bool grabbedAll = myPlayerHealth.numBaubles >= totalBaubles; // As long as I have more than enough to open the door, I'll be good
                    // numDeaths is static, so any death it counts at this point makes the level
                    // imperfect.
                    bool noDeaths = PlayerHealth.numDeaths <= 0;
                    // These run-wide flags can only stay as they are or turn false here. A run
                    // that already lost baublesPerf on level 1 keeps it false even if level 2 is
                    // complete.
                    DataSaver.baublesPerf = (DataSaver.baublesPerf && grabbedAll);
                    DataSaver.deathsPerf = (DataSaver.deathsPerf && noDeaths);
                    // Perfect only with both all baubles and no deaths.
                    DataSaver.l2p = grabbedAll && noDeaths;
                    // Saved at index 9, so a later load puts 3 into onLevel.
                    DataSaver.onLevel = 3;

                    // Figuring out which message to display
                    if (DataSaver.l2p) // If you perfect the level...
                    {
                        // perfection still reflects only earlier levels here, because it is
                        // updated after the choice.
                        if (DataSaver.perfection)
                        {
                            narration = new string[] { "Now, that’s what I’m taking about!", "You’ve been really on top of things so far. Fine form.", "Maybe you’ve actually got what it takes." };
                            emotions = new string[] { "proud", "proud", "think" };
                            tones = new float[] { 1.2f, 1.1f, 1f };
                        }
                        else
                        {
                            // Quotes whatever shame holds from an earlier level, and this branch
                            // leaves shame unchanged. For example, if level 1 set it to "died on
                            // your very first quest", the line reads "...how you died on your very
                            // first quest yesterday."
                            narration = new string[] { "Good work, Keith. Very good work.", "But not quite good enough to make up for how you " + DataSaver.shame + " yesterday.", "Either way, let’s keep it up, alright?" };
                            emotions = new string[] { "proud", "cross", "default" };
                            tones = new float[] { 1.1f, 1f, 1.1f };
                        }
                    }
                    else
                    {
                        if (DataSaver.perfection)
                        {
                            // Imperfect results split three ways: a death with missed baubles, a
                            // death alone, and missed baubles alone in the else branch.
                            if (!noDeaths)
                            {
                                if (!grabbedAll)
                                {
                                    narration = new string[] { "I really had high hopes for you, Keith.", "But this quest was a mess.", "I’m starting to wonder if you really care about the people of this world.", "You do care about them, right, Keith?", "You’re supposed to care about them." };
                                    emotions = new string[] { "default", "frustrated", "cross", "cross", "resigned" };
                                    tones = new float[] { 1.1f, 1f, 1f, 0.95f, 0.95f };
                                    // Overwrites the shame from level 1, so a later level quotes
                                    // this text instead.
                                    DataSaver.shame = "made a mockery of our second mission";
                                }
                                else
                                {
                                    narration = new string[] { "You know, on our last quest, I thought you were the real deal.", "But now you’ve gone and wasted a ton of time dying and restarting.", "So good job getting my hopes up, I guess."};
                                    emotions = new string[] { "default", "cross", "sarcastic" };
                                    tones = new float[] { 1.1f, 1f, 0.95f };
                                    DataSaver.shame = "took forever to fight your way through the citadel";
                                }
                            }
                            else
                            {
                                narration = new string[] { "Keith…", "Did you get cocky after our last quest?", "Just because you found all the sparks last time doesn’t mean you can leave some behind this time.", "Your negligence could cost people their lives. It probably has already.", "You need to do better, Keith. You’re the Chosen One.", "You need to be better." };
                                emotions = new string[] { "cross", "cross", "cross", "sad", "cross", "resigned" };
                                tones = new float[] { 0.9f, 1.1f, 1.1f, 1f, 1f, 0.95f };
                                DataSaver.shame = "ignored a perfectly good opportunity to gather light";
                            }
                        }
                        else
                        {
                            // When the run was already imperfect, the lines differ from the branch
                            // above, but each case sets the same shame text as its match there.
                            if (!noDeaths)
                            {
                                if (!grabbedAll)
                                {
                                    narration = new string[] { "Well, that was an abysmal showing.", "I’m starting to wonder if you really care about the people of this world.", "You do care about them, right, Keith?", "You’re supposed to care about them." };
                                    emotions = new string[] { "sarcastic", "cross", "cross", "resigned" };
                                    tones = new float[] { 1f, 1f, 0.95f, 0.95f };
                                    DataSaver.shame = "made a mockery of our second mission";
                                }
                                else
                                {
                                    narration = new string[] { "You died again, Keith.", "You’ve got to get better at this.", "Every time we delay, another farmer’s crops wither…", "…another man dies without ever seeing the sun…", "…another child is dragged away into the night.", "Do better." };
                                    emotions = new string[] { "cross", "cross", "sad", "sad", "sad", "cross" };
                                    tones = new float[] { 1f, 1.1f, 1.1f, 1f, 0.9f, 0.8f };
                                    DataSaver.shame = "took forever to fight your way through the citadel";
                                }
                            }
                            else
                            {
                                narration = new string[] { "Keith...", "You know that every spark you leave behind is a lost chance to fight the darkness back, right?", "Your negligence could cost people their lives. It probably has already.", "You need to do better, Keith. You’re the Chosen One.", "You need to be better." };
                                emotions = new string[] { "cross", "cross", "sad", "cross", "cross" };
                                tones = new float[] { 0.9f, 1.1f, 1f, 1f, 0.95f };
                                DataSaver.shame = "ignored a perfectly good opportunity to gather light";
                            }
                        }
                    }

                    // Example: perfection true and l2p false gives false. A false value stays
                    // false here even when l2p is true.
                    DataSaver.perfection = (DataSaver.perfection && DataSaver.l2p);

                    // Reset comes before the new arrays are assigned. Once toSpeak is non-empty,
                    // the save block in Update waits until it is empty again.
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
        // The block runs on each frame where finished is set and toSpeak is empty, rewriting the
        // files and setting the flag each time.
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

            // Bool order matches DataReset: perfection, l1p to l4p, baublesPerf, deathsPerf.
            bool[] theBools = { DataSaver.perfection, DataSaver.l1p, DataSaver.l2p, DataSaver.l3p, DataSaver.l4p, DataSaver.baublesPerf, DataSaver.deathsPerf };

            FileStream boolFile = new FileStream(Application.persistentDataPath + "/boolSave.luminous", FileMode.Create);
            // One formatter serializes all three arrays.
            intFormatter.Serialize(boolFile, theBools);
            boolFile.Close();

            string[] theStrings = { DataSaver.shame };

            FileStream stringFile = new FileStream(Application.persistentDataPath + "/stringSave.luminous", FileMode.Create);
            intFormatter.Serialize(stringFile, theStrings);
            stringFile.Close();

            // Set only after all three files have been written.
            myPlayer.GetComponent<Animator>().SetBool("leveling", true);
        }
    }

    /// <summary>
    /// Only clears workingControls; this class never sets it back.
    /// </summary>
    public void turnOffPlayer()
    {
        myPlayerController.workingControls = false;
    }
}
