// Plays level 1 through the game's own scripts, doing the engine's part by hand: it builds the
// objects with inspector values, runs frames, presses keys, delivers contacts and calls the
// animation events. Usage: dotnet run --project example [save folder]
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    static void Main(string[] args)
    {
        // The getter creates whatever folder it points at, so the argument must be set before
        // anything reads the save path; without an argument the saves go in a "persistent" folder
        // beside the program.
        if (args.Length > 0)
            Application.persistentDataPath = args[0];

        // The menu: DataReset loads whatever progress the save folder holds.
        new GameObject("Menu").AddComponent<DataReset>();
        // One frame runs Start on every behaviour not yet started, so DataReset's Start runs here
        // before the static progress fields are printed.
        Host.Frame();
        Console.WriteLine($"Progress loaded from {Application.persistentDataPath}:");
        Console.WriteLine($"  onLevel {DataSaver.onLevel}, perfection {DataSaver.perfection}, shame \"{DataSaver.shame}\"");

        // Level 1.
        Host.Reset();
        // A played clip reads as playing for its length, so 0.1 s is five frames of the default
        // 0.02 s step.
        AudioClip blip = new AudioClip { length = 0.1f };

        GameObject music = new GameObject("Music");
        AudioSource musicSource = music.AddComponent<AudioSource>();
        musicSource.clip = new AudioClip { length = 120 };
        // With loop set, isPlaying ignores the clip's length and stays true from Play until Stop.
        musicSource.loop = true;

        GameObject player = new GameObject("Player") { tag = "Player" };
        player.transform.position = new Vector3(0, 0, 0);
        PlayerController controller = player.AddComponent<PlayerController>();
        controller.nextLevel = "Scene_Level2";
        // NextLevel asks for nextLevel, and PlayerHealth.Update loads deathLevel once health is at
        // or below 0.
        controller.deathLevel = "Scene_Level1";
        controller.moveSpeed = 4;
        PlayerHealth health = player.AddComponent<PlayerHealth>();
        health.health = 3;
        health.maxHealth = 3;
        health.iTime = 1;
        PlayerSound sound = player.AddComponent<PlayerSound>();
        sound.toPlayHurt = new[] { blip };
        sound.musicBox = music;
        // PlayerSound's Start takes the first AudioSource on the player for hurt sounds and the
        // one on musicBox for the music.
        player.AddComponent<AudioSource>();
        Animator playerAnimator = player.AddComponent<Animator>();
        Rigidbody2D body = player.AddComponent<Rigidbody2D>();
        SpriteRenderer sprite = player.AddComponent<SpriteRenderer>();
        Collider2D playerCollider = player.AddComponent<Collider2D>();

        GameObject spirit = new GameObject("Spirit");
        spirit.AddComponent<Animator>();

        Text dialogueText = new GameObject("Dialogue Text").AddComponent<Text>();
        GameObject speakerObject = new GameObject("Speaker");
        Speaker speaker = speakerObject.AddComponent<Speaker>();
        speaker.dialogueText = dialogueText;
        speaker.mySpirit = spirit;
        // Talk's loop runs only while toSpeak has lines, so with this empty array a call to Talk
        // returns at once.
        speaker.toSpeak = new string[0];
        speaker.toPlay = new[] { blip };
        speakerObject.AddComponent<AudioSource>();

        GameObject box = new GameObject("Dialogue Box");
        Image boxImage = box.AddComponent<Image>();
        box.AddComponent<DialogueBox>().speakerBox = speakerObject;
        GameObject prompt = new GameObject("Spacebar");
        prompt.AddComponent<Image>();
        prompt.AddComponent<Spacebar>().speakerBox = speakerObject;

        GameObject bed = new GameObject("Bed");
        StartL1 start = bed.AddComponent<StartL1>();
        start.myPlayer = player;
        start.mySpeaker = speakerObject;
        start.letterDelay = 0.05f;
        start.narration0 = new[] { "Wake up, Keith.", "The beacon on the hill has gone dark." };
        start.emotions0 = new[] { "default", "sad" };
        start.tones0 = new[] { 1f, 0.9f };
        start.narration1 = new[] { "Again, Keith. Up." };
        start.emotions1 = new[] { "cross" };
        start.tones1 = new[] { 1f };
        start.narration2 = start.narration1;
        start.emotions2 = start.emotions1;
        start.tones2 = start.tones1;
        start.narration3 = start.narration1;
        start.emotions3 = start.emotions1;
        start.tones3 = start.tones1;
        Animator bedAnimator = bed.AddComponent<Animator>();
        bed.AddComponent<AudioSource>().clip = blip;

        // The "Bauble" tag is what PlayerHealth.OnTriggerEnter2D checks before it counts this
        // object and destroys it.
        GameObject spark = new GameObject("Spark") { tag = "Bauble" };
        spark.transform.position = new Vector3(2, 0, 0);
        Collider2D sparkCollider = spark.AddComponent<Collider2D>();

        GameObject flash = new GameObject("Flash");
        GameObject spot1 = new GameObject("Saw Spot 1");
        spot1.transform.position = new Vector3(4, 1, 0);
        GameObject spot2 = new GameObject("Saw Spot 2");
        spot2.transform.position = new Vector3(4, 3, 0);
        GameObject saw = new GameObject("Saw");
        SawMotion sawMotion = saw.AddComponent<SawMotion>();
        sawMotion.spot1 = spot1;
        sawMotion.spot2 = spot2;
        sawMotion.hang1 = 1;
        sawMotion.move1 = 1;
        sawMotion.hang2 = 1;
        sawMotion.move2 = 1;
        sawMotion.damage = 1;
        sawMotion.knockbackSpeedCaused = 5;
        sawMotion.knockbackBounceCaused = 3;
        sawMotion.knockbackDurationCaused = 0.2f;
        sawMotion.flash = flash;
        saw.AddComponent<AudioSource>();

        GameObject beacon = new GameObject("Beacon");
        beacon.transform.position = new Vector3(8, 0, 0);
        EndL1 end = beacon.AddComponent<EndL1>();
        end.myPlayer = player;
        end.mySpeaker = speakerObject;
        end.totalBaubles = 1;
        end.letterDelay = 0.02f;
        Animator beaconAnimator = beacon.AddComponent<Animator>();
        beacon.AddComponent<AudioSource>().clip = blip;

        // Start runs here for every behaviour above, in the order they were added, before any of
        // their FixedUpdate or Update calls.
        Host.Frame();
        Console.WriteLine("Level 1 opens (the dialogue box is " + (boxImage.enabled ? "shown" : "hidden") + "):");
        Talk(speaker, dialogueText);
        Host.Frame();
        Console.WriteLine($"The narration is over: waking {bedAnimator.GetBool("waking")}; the box is " + (boxImage.enabled ? "shown" : "hidden") + ".");

        // The waking animation ends in its event.
        start.turnOnPlayer();
        Host.Frame();
        Console.WriteLine($"Player shown {sprite.enabled}, controls {controller.workingControls}, music playing {musicSource.isPlaying}");

        // Walk right, moving the player as the engine's physics would.
        Input.Press(KeyCode.RightArrow);
        // 50 frames of 0.02 s. FixedUpdate runs before Update, so the first frame still has
        // velocity 0. If controls are on, the other 49 frames move 4 × 0.02 = 0.08 each, which
        // gives x = 3.92 and prints as 3.9.
        for (int i = 0; i < 50; i++)
        {
            Host.Frame();
            // The player moves only by the velocity that FixedUpdate set, applied after each frame
            // the way physics would.
            player.transform.position += (Vector3)body.velocity * Time.deltaTime;
        }
        // The next frame's FixedUpdate still walks, because Update clears walkingRight only after
        // it. That velocity is never applied to the position.
        Input.Release(KeyCode.RightArrow);
        Host.Frame();
        Console.WriteLine($"Walked right to x = {player.transform.position.x:F1}");

        // SendMessage calls OnTriggerEnter2D on each behaviour of the player. Destroy then takes
        // the spark out of the scene's objects.
        player.SendMessage("OnTriggerEnter2D", sparkCollider);
        // The saw's behaviours get the player's collider, as if the player stayed in contact with
        // it.
        saw.SendMessage("OnTriggerStay2D", playerCollider);
        Host.Frame();
        Console.WriteLine($"After the spark and the saw: health {health.health}/{health.maxHealth}, sparks {health.numBaubles}, knocked back at {body.velocity.x} across");
        // 25 frames. The loop stops at t < 0.49, so float steps that fall a little short can't add
        // a 26th frame.
        Host.Run(0.5f);

        // The player is moved straight onto the beacon instead of walking there.
        player.transform.position = beacon.transform.position;
        Input.Press(KeyCode.LeftShift);
        // In this frame's Update the press reads as down. Input clears it when the frame ends,
        // before the contact below is delivered.
        Host.Frame();
        beacon.SendMessage("OnTriggerStay2D", playerCollider);
        Input.Release(KeyCode.LeftShift);
        Host.Frame();
        Console.WriteLine($"Shift at the beacon: lit {beaconAnimator.GetBool("lit")}, health {health.health}, controls {controller.workingControls}");
        Console.WriteLine($"Rated: l1b {DataSaver.l1b}, l1d {DataSaver.l1d}, l1p {DataSaver.l1p}, sparks perfect {DataSaver.baublesPerf}, deaths perfect {DataSaver.deathsPerf}, onLevel {DataSaver.onLevel}, perfection {DataSaver.perfection}");
        // The ending narration is read the same way as the opening one.
        Talk(speaker, dialogueText);
        Host.Frame();

        Console.WriteLine($"Leveling {playerAnimator.GetBool("leveling")}; saved:");
        // These three file names are joined to the save folder for printing.
        foreach (string file in new[] { "intSave.luminous", "boolSave.luminous", "stringSave.luminous" })
            Console.WriteLine("  " + Path.Combine(Application.persistentDataPath, file));

        // The leveling animation ends in its event.
        controller.NextLevel();
        Console.WriteLine($"Next scene: {SceneManager.GetActiveScene().name}");
    }

    // Lets the Speaker type each line out, prints it, and presses Space to move on: Update sees the
    // press, and the next frame's FixedUpdate acts on it.
    static void Talk(Speaker speaker, Text dialogueText)
    {
        while (speaker.toSpeak.Length > 0)
        {
            // This reads the line at the Speaker's current index, which moves on once a Space
            // press is acted on.
            string line = speaker.toSpeak[speaker.chunkOfDialogue];
            // Frames run until the typed text matches the whole line.
            while (dialogueText.text != line)
                Host.Frame();
            Console.WriteLine("  Spirit: " + line);
            Input.Press(KeyCode.Space);
            Host.Frame();
            Host.Frame();
        }
    }
}
