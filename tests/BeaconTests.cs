/*
 * Tests for the level-end beacons (EndL1 to EndL4 and EndLTest), the walk-home FailurePath and the
 * DataReset menu loader, run in a scene built by SceneTest. The Beacon helper puts the run's
 * numbers into shared static state (sparks, deaths, perfection) before it builds the beacon, so
 * each case chooses the speech it should hear, and the tests light a beacon through Shift with the
 * player's collider. Speech and records are checked straight after that contact. Effects that
 * follow the dialogue, such as save files and scene loading, appear only after FinishSpeech and
 * one more frame. The save tests write or read binary-formatted arrays in saveFolder around a
 * DataReset frame.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class BeaconTests : SceneTest
{
    public BeaconTests()
    {
        // The player and speaker must exist before any beacon, since Beacon wires both into the
        // end component; controls start on so tests can see a beacon turn them off.
        MakePlayer();
        MakeSpeaker();
        controller.workingControls = true;
    }

    GameObject Beacon(Type kind, int sparks, int deaths, bool perfection, Action<Component> setup = null)
    {
        // Health starts at 1 so that a lit beacon's refill is visible: the first test expects 3
        // afterwards.
        health.health = 1;
        // sparks goes into health.numBaubles, and with totalBaubles at 2, sparks == 2 counts as
        // all collected in the theory rows; deaths and perfection go into statics that outlive the
        // object.
        health.numBaubles = sparks;
        PlayerHealth.numDeaths = deaths;
        DataSaver.perfection = perfection;
        GameObject beacon = Obj("Beacon");
        Component end = Add(beacon, kind);
        Set(end, "myPlayer", player);
        Set(end, "mySpeaker", speakerObject);
        Set(end, "totalBaubles", 2f);
        Set(end, "letterDelay", 0.01f);
        Add<Animator>(beacon);
        Add<AudioSource>(beacon, a => a.clip = Clip());
        // setup runs before the first Host.Frame, so fields it fills (as Final does for EndL4) are
        // in place when that frame runs.
        setup?.Invoke(end);
        Host.Frame();
        return beacon;
    }

    string Save(string file) => Path.Combine(saveFolder, file);

    [Fact]
    public void Beacon_rates_the_level_speaks_then_saves_and_levels()
    {
        GameObject beacon = Beacon(typeof(EndL1), 2, 0, true);
        // Shift is pressed and released in frames before the trigger contact, so the contact alone
        // must not light the beacon.
        Input.Press(KeyCode.LeftShift);
        Host.Frame();
        Input.Release(KeyCode.LeftShift);
        Host.Frame();
        beacon.SendMessage("OnTriggerStay2D", playerCollider);
        Assert.False(beacon.GetComponent<Animator>().GetBool("lit"));

        // Lighting refills health from 1 to 3, turns controls off and records the level: 2 sparks,
        // 0 deaths, perfect, and next level 2.
        Shift(beacon, playerCollider);
        Assert.Equal(3, health.health);
        Assert.False(controller.workingControls);
        Assert.True(beacon.GetComponent<Animator>().GetBool("lit"));
        Assert.Equal((2, 0, true, 2), (DataSaver.l1b, DataSaver.l1d, DataSaver.l1p, DataSaver.onLevel));
        Assert.True(DataSaver.perfection && DataSaver.baublesPerf && DataSaver.deathsPerf);
        Assert.StartsWith("Well, you did it.", speaker.toSpeak[0]);
        // No save file exists yet, because saving waits for the dialogue to end.
        Assert.False(File.Exists(Save("intSave.luminous")));

        FinishSpeech();
        Host.Frame();
        Assert.True(File.Exists(Save("intSave.luminous")) && File.Exists(Save("boolSave.luminous")) && File.Exists(Save("stringSave.luminous")));
        Assert.True(playerAnimator.GetBool("leveling"));
        controller.NextLevel();
        Assert.Equal("Next", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Each row gives the end component, sparks, deaths, starting perfection, the start of the
    /// first line spoken and the shame stored afterwards; "old" means the beacon left the preset
    /// shame alone. For example, EndL2 with 2 sparks and 1 death speaks "You died again, Keith."
    /// and stores a new shame.
    /// </summary>
    [Theory]
    [InlineData(typeof(EndL1), 1, 1, true, "Well, that was a disaster.", "screwed up on your very first mission")]
    [InlineData(typeof(EndL1), 2, 1, true, "Good run, I guess.", "died on your very first quest")]
    [InlineData(typeof(EndL1), 1, 0, true, "Keith", "left some sparks behind on your first quest")]
    [InlineData(typeof(EndL1), 2, 0, false, "Hey, you broke the game.", "broke the game on the first level")]
    [InlineData(typeof(EndL2), 2, 0, false, "Good work, Keith. Very good work.", "old")]
    [InlineData(typeof(EndL2), 2, 1, false, "You died again, Keith.", "took forever to fight your way through the citadel")]
    [InlineData(typeof(EndL2), 1, 0, true, "Keith", "ignored a perfectly good opportunity to gather light")]
    [InlineData(typeof(EndL3), 2, 0, true, "Keith, I want you to know", "old")]
    [InlineData(typeof(EndL3), 2, 4, true, "Well, you finally died.", "died four times yesterday")]
    [InlineData(typeof(EndL3), 1, 1, false, "Really?", "made such a mess of things yesterday")]
    [InlineData(typeof(EndL3), 2, 12, false, "Keith, do you think this is fun?", "died too many times to count yesterday")]
    public void Beacon_speech_and_shame_follow_the_run(Type kind, int sparks, int deaths, bool perfection, string opening, string shame)
    {
        // A known shame lets rows that expect "old" prove that the beacon did not overwrite it.
        DataSaver.shame = "old";
        Shift(Beacon(kind, sparks, deaths, perfection), playerCollider);
        Assert.StartsWith(opening, speaker.toSpeak[0]);
        Assert.Equal(shame, DataSaver.shame);
        // Perfection survives only when it started true and the run had both sparks and no deaths.
        // Row (EndL1, 2, 0, false) stays false, and row (EndL1, 1, 0, true) drops to false.
        Assert.Equal(perfection && sparks == 2 && deaths == 0, DataSaver.perfection);
    }

    [Fact]
    public void Level_two_praise_quotes_the_earlier_shame()
    {
        DataSaver.shame = "fell off the tower";
        Shift(Beacon(typeof(EndL2), 2, 0, false), playerCollider);
        // The second line, index 1, carries the shame that was set before the run.
        Assert.Contains("how you fell off the tower yesterday", speaker.toSpeak[1]);
    }

    [Fact]
    public void Level_three_spirit_is_sarcastic_on_the_fun_speech()
    {
        Shift(Beacon(typeof(EndL3), 2, 1, false), playerCollider);
        // Space is pressed until the speaker reaches chunk 3, capped at 10 presses so that a
        // shorter dialogue cannot loop forever; one frame then runs before the spirit's flag is
        // read.
        for (int i = 0; i < 10 && speaker.chunkOfDialogue < 3; i++)
            Press(KeyCode.Space);
        Host.Frame();
        Assert.True(spirit.GetBool("sarcastic"));
    }

    [Fact]
    public void Level_one_beacon_waits_for_running_dialogue()
    {
        GameObject beacon = Beacon(typeof(EndL1), 2, 0, true);
        // Dialogue that is already queued makes the beacon do nothing: the queued line stays and
        // the beacon stays unlit.
        speaker.toSpeak = new[] { "Wait." };
        Shift(beacon, playerCollider);
        Assert.Equal(new[] { "Wait." }, speaker.toSpeak);
        Assert.False(beacon.GetComponent<Animator>().GetBool("lit"));
    }

    [Fact]
    public void Test_beacon_takes_left_Shift_only_and_clears_deaths_before_loading()
    {
        GameObject beacon = Beacon(typeof(EndLTest), 2, 2, true);
        beacon.GetComponent<EndLTest>().nextLevel = "Level 2";
        // Right Shift is ignored by EndLTest, so no speech starts.
        Shift(beacon, playerCollider, KeyCode.RightShift);
        Assert.Empty(speaker.toSpeak);

        Shift(beacon, playerCollider);
        // With 2 deaths the level is recorded as not perfect and a deaths shame is stored.
        Assert.Equal((2, 2, false), (DataSaver.l1b, DataSaver.l1d, DataSaver.l1p));
        Assert.Equal("died a while back", DataSaver.shame);
        FinishSpeech();
        Host.Frame();
        // Deaths are cleared only after the dialogue, and then the scene named by nextLevel is
        // loaded.
        Assert.Equal(0, PlayerHealth.numDeaths);
        Assert.Equal("Level 2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Walk_home_starts_only_after_the_final_beacon()
    {
        GameObject path = Obj("Path");
        Add<FailurePath>(path, f => { f.myText0 = new[] { "Go home." }; f.emotions = new[] { "sad" }; f.whoSpeaks = speakerObject; });
        Host.Frame();
        // Before controller.finished is set, entering the path starts nothing.
        path.SendMessage("OnTriggerEnter2D", playerCollider);
        Assert.Empty(speaker.toSpeak);

        controller.finished = true;
        path.SendMessage("OnTriggerEnter2D", playerCollider);
        Assert.Equal(new[] { "Go home." }, speaker.toSpeak);
        Assert.False(controller.workingControls);
        // Walking home records ending 2; after the dialogue the controller's next level is the
        // peaceful failure scene and the player's leveling flag is set.
        Assert.Equal(2, DataSaver.ending);
        FinishSpeech();
        Host.Frame();
        Assert.Equal("Scene_Failure_Peace", controller.nextLevel);
        Assert.True(playerAnimator.GetBool("leveling"));
    }

    void Write(string file, object value)
    {
        // File.Create fails when the folder is missing, so the folder is made first.
        Directory.CreateDirectory(saveFolder);
        using FileStream stream = File.Create(Save(file));
        new BinaryFormatter().Serialize(stream, value);
    }

    static T Read<T>(string path)
    {
        using FileStream stream = File.OpenRead(path);
        return (T)new BinaryFormatter().Deserialize(stream);
    }

    [Fact]
    public void Saved_progress_comes_back_at_the_menu()
    {
        // Every slot holds a distinct value so that a wrong mapping shows. The int array's order
        // is l1b, l1d, l2b, l2d, l3b, l3d, l4b, l4d, numDeaths, onLevel; the bool array's order is
        // perfection, l1p to l4p, baublesPerf, deathsPerf.
        Write("intSave.luminous", new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 3 });
        Write("boolSave.luminous", new[] { false, true, true, false, true, false, true });
        Write("stringSave.luminous", new[] { "lost the map" });
        Add<DataReset>(Obj("Menu"));
        Host.Frame();
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 3 }, new[] { DataSaver.l1b, DataSaver.l1d, DataSaver.l2b, DataSaver.l2d, DataSaver.l3b, DataSaver.l3d, DataSaver.l4b, DataSaver.l4d, PlayerHealth.numDeaths, DataSaver.onLevel });
        Assert.Equal(new[] { false, true, true, false, true, false, true }, new[] { DataSaver.perfection, DataSaver.l1p, DataSaver.l2p, DataSaver.l3p, DataSaver.l4p, DataSaver.baublesPerf, DataSaver.deathsPerf });
        Assert.Equal("lost the map", DataSaver.shame);
    }

    [Fact]
    public void Ending_five_wipes_progress_and_writes_fresh_saves()
    {
        // Ending 5 makes DataReset wipe progress: onLevel goes back to 1, perfection to true,
        // counts and deaths to 0, and ending itself to 0.
        DataSaver.ending = 5;
        DataSaver.onLevel = 4;
        DataSaver.perfection = false;
        DataSaver.l3b = 7;
        DataSaver.shame = "lost the map";
        PlayerHealth.numDeaths = 3;
        Add<DataReset>(Obj("Menu"));
        Host.Frame();
        Assert.Equal((1, true, 0, 0, 0), (DataSaver.onLevel, DataSaver.perfection, DataSaver.l3b, PlayerHealth.numDeaths, DataSaver.ending));
        // The fresh files use the same layout as the loaded ones, so the int save is all zeros
        // except the last slot, onLevel 1.
        Assert.Equal(new[] { 0, 0, 0, 0, 0, 0, 0, 0, 0, 1 }, Read<int[]>(Save("intSave.luminous")));
        Assert.Equal(new[] { true, false, false, false, false, true, true }, Read<bool[]>(Save("boolSave.luminous")));
        Assert.StartsWith("caused horrible glitches", Read<string[]>(Save("stringSave.luminous"))[0]);
    }

    [Fact]
    public void A_save_holding_another_type_is_refused()
    {
        // A List<int> in place of an int[] must make the loading frame throw a
        // SerializationException.
        Write("intSave.luminous", new System.Collections.Generic.List<int> { 1, 2 });
        Add<DataReset>(Obj("Menu"));
        Assert.Throws<SerializationException>(() => Host.Frame());
    }

    (EndL4 end, GameObject beacon) Final(int sparks, int deaths, bool perfection = true)
    {
        // BossFight is added to the spirit before the beacon, so EndL4 has a fight to start on a
        // failed run.
        Add<BossFight>(spiritObject, b => { b.myPlayer = player; b.whoSpeaks = speakerObject; });
        GameObject beacon = Beacon(typeof(EndL4), sparks, deaths, perfection, c =>
        {
            EndL4 e = (EndL4)c;
            // The camera starts at field of view 60, with camMax 63 and camScroll 1; the
            // perfect-run test expects 63 after 10 frames.
            e.myCam = Add<Cinemachine.CinemachineVirtualCamera>(Obj("Cam"), c => c.m_Lens.FieldOfView = 60);
            e.camStand = Obj("Stand").transform;
            e.camScroll = 1;
            e.camMax = 63;
            e.mySpirit = spiritObject;
            e.mySpiritCore = Obj("Core");
            Add<SpiritFollows>(e.mySpiritCore, f => { f.myPlayer = player; f.mySpirit = spiritObject; });
            e.worldLight = Obj("World Light");
            Add<Animator>(e.worldLight);
            e.realCam = Obj("Real Cam");
            Add<Animator>(e.realCam);
            e.healthBar = Add<Image>(Obj("Health Bar"));
            Add<Animator>(e.healthBar.gameObject);
            e.failureSound = Clip(2);
        });
        return (beacon.GetComponent<EndL4>(), beacon);
    }

    [Fact]
    public void Final_beacon_on_a_perfect_run_brightens_the_world()
    {
        var (end, beacon) = Final(2, 0);
        // A perfect run picks ending 1, brightens the real camera, lights the beacon and points
        // the virtual camera at the stand.
        Shift(beacon, playerCollider);
        Assert.Equal(1, DataSaver.ending);
        Assert.True(end.realCam.GetComponent<Animator>().GetBool("brighten"));
        Assert.True(beacon.GetComponent<Animator>().GetBool("lit"));
        Assert.Same(end.camStand, end.myCam.Follow);
        Frames(10);
        Assert.Equal(63, end.myCam.m_Lens.FieldOfView);

        FinishSpeech();
        Frames(2);
        Assert.True(end.worldLight.GetComponent<Animator>().GetBool("leveling"));
        Assert.True(end.healthBar.GetComponent<Animator>().GetBool("brighten"));
        // After the speech and two frames, the music volume is expected below 0.99.
        Assert.InRange(music.volume, 0, 0.99f);
    }

    [Fact]
    public void Final_beacon_after_a_failed_level_blames_the_shame_and_starts_the_fight()
    {
        // An imperfect earlier level and a stored shame make EndL4 fail the run. The failure clip
        // plays, the eighth line (index 7) quotes the shame, the spirit core switches to mode 1
        // and the beacon fizzles.
        DataSaver.l2p = false;
        DataSaver.shame = "lost the map";
        var (end, beacon) = Final(2, 0, false);
        Shift(beacon, playerCollider);
        AudioSource sound = beacon.GetComponent<AudioSource>();
        Assert.Same(end.failureSound, sound.clip);
        Assert.True(sound.isPlaying);
        Assert.Equal("I think it must be because you lost the map.", speaker.toSpeak[7]);
        Assert.Equal(1, end.mySpiritCore.GetComponent<SpiritFollows>().mode);
        Assert.True(beacon.GetComponent<Animator>().GetBool("fizzle"));
        Assert.False(controller.workingControls);

        FinishSpeech();
        Host.Frame();
        // Controls return and the boss fight begins only once the speech is done.
        Assert.True(controller.workingControls);
        Assert.True(spiritObject.GetComponent<BossFight>().fighting);
    }

    [Theory]
    [InlineData(2, 1, "wasted time dying")]
    [InlineData(1, 0, "sparks you missed")]
    public void Final_beacon_names_deaths_before_missed_sparks(int sparks, int deaths, string reason)
    {
        Shift(Final(sparks, deaths).beacon, playerCollider);
        Assert.Contains(reason, speaker.toSpeak[7]);
    }
}
