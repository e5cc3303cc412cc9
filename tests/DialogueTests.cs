/*
 * Tests the dialogue flow: level openings queue narration on a shared speaker, and the speaker
 * types each line letter by letter, driven by frame time and Space presses. A box and a prompt
 * mirror the speaker's state, and trigger components pick a line set from death counts, sparks or
 * perfection flags. The constructor builds the player and speaker for each test. Each case then
 * adds components, advances frames and reads what the speaker has queued. Static state such as
 * PlayerHealth.numDeaths and the DataSaver flags is set before the component under test is added
 * and framed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialogueTests : SceneTest
{
    public DialogueTests()
    {
        MakePlayer();
        MakeSpeaker();
    }

    /// <summary>
    /// Builds an opening of the given type on a "Bed" object and prepares its line sets with
    /// FillSets. It links the player, the speaker and a 0.05 s letter delay through Set, and adds
    /// the bed's animator and a 0.1 s wake sound. The bed is handed back through the out parameter
    /// for the tests that inspect it.
    /// </summary>
    Component Opening(Type kind, out GameObject bed)
    {
        bed = Obj("Bed");
        Component start = Add(bed, kind);
        FillSets(start);
        Set(start, "myPlayer", player);
        Set(start, "mySpeaker", speakerObject);
        Set(start, "letterDelay", 0.05f);
        Add<Animator>(bed);
        Add<AudioSource>(bed, a => a.clip = Clip(0.1f));
        // After this single frame the callers expect the first narration to be queued already.
        Host.Frame();
        return start;
    }

    [Fact]
    public void Level_opening_speaks_wakes_once_and_turnOnPlayer_hands_over()
    {
        StartL1 start = (StartL1)Opening(typeof(StartL1), out GameObject bed);
        Assert.Equal(new[] { "narration0" }, speaker.toSpeak);
        Assert.Equal(new[] { "emotions0" }, speaker.emotions);
        // The bed must not start waking while the first narration is unfinished.
        Assert.False(bed.GetComponent<Animator>().GetBool("waking"));

        FinishSpeech();
        Host.Frame();
        AudioSource wake = bed.GetComponent<AudioSource>();
        Assert.True(bed.GetComponent<Animator>().GetBool("waking"));
        Assert.True(wake.isPlaying);
        // Ten frames outlast the 0.1 s wake clip. Controls stay off until turnOnPlayer hands them
        // over.
        Frames(10);
        Assert.False(wake.isPlaying);
        Assert.False(controller.workingControls);

        start.turnOnPlayer();
        Host.Frame();
        Assert.True(controller.workingControls);
        Assert.True(player.GetComponent<SpriteRenderer>().enabled);
        Assert.True(music.isPlaying);
    }

    /// <summary>
    /// StartL1 maps deaths 1 and 2 to their own lines and caps higher counts at narration3. At zero
    /// deaths, StartL2 and StartL4 give the perfect line when perfection holds, and StartL3 gives
    /// the imperfect line when it does not. With deaths and perfection, narrationBP wins. Without
    /// perfection, the death-count line is used.
    /// </summary>
    [Theory]
    [InlineData(typeof(StartL1), 1, true, "narration1")]
    [InlineData(typeof(StartL1), 2, true, "narration2")]
    [InlineData(typeof(StartL1), 5, true, "narration3")]
    [InlineData(typeof(StartL2), 0, true, "narration0Perf")]
    [InlineData(typeof(StartL2), 1, true, "narrationBP")]
    [InlineData(typeof(StartL2), 1, false, "narration1")]
    [InlineData(typeof(StartL3), 0, false, "narration0Imp")]
    [InlineData(typeof(StartL3), 1, true, "narrationBP")]
    [InlineData(typeof(StartL4), 0, true, "narration0Perf")]
    [InlineData(typeof(StartL4), 2, false, "narration2")]
    [InlineData(typeof(StarterLTest), 1, true, "narrationBP")]
    [InlineData(typeof(StarterLTest), 3, false, "narration3")]
    public void Level_opening_picks_its_lines_by_deaths_and_perfection(Type kind, int deaths, bool perfection, string lines)
    {
        PlayerHealth.numDeaths = deaths;
        DataSaver.perfection = perfection;
        Opening(kind, out _);
        Assert.Equal(new[] { lines }, speaker.toSpeak);
    }

    [Fact]
    public void Level_two_imperfect_opening_quotes_the_shame()
    {
        DataSaver.perfection = false;
        DataSaver.shame = "slept through the dawn";
        Opening(typeof(StartL2), out _);
        // The imperfect level-two opening queues six lines, and the fourth places DataSaver.shame
        // in a fixed sentence.
        Assert.Equal(6, speaker.toSpeak.Length);
        Assert.Equal("Remember how you slept through the dawn?", speaker.toSpeak[3]);
    }

    [Fact]
    public void Speaker_types_with_blips_then_Space_completes_and_advances()
    {
        AudioSource blip = speakerObject.GetComponent<AudioSource>();
        Host.Frame();
        // Reset clears the speaker before a fresh queue is given. Each line has its own emotion
        // and tone, and the second line's tone of 0 lets it type without a blip.
        speaker.Reset();
        speaker.toSpeak = new[] { "Hi", "Yonder" };
        speaker.emotions = new[] { "proud", "sad" };
        speaker.tones = new[] { 1.2f, 0f };

        // With a 0.05 s letter delay, the first 0.05 s frame starts the line, its emotion and the
        // blip. Each later frame reveals one letter.
        Host.Frame(0.05f);
        Assert.True(spirit.GetBool("proud"));
        Assert.True(blip.isPlaying);
        // The blip pitch lies within about 0.05 of the line's tone of 1.2.
        Assert.InRange(blip.pitch, 1.149f, 1.251f);
        Host.Frame(0.05f);
        Assert.Equal("H", text.text);
        Host.Frame(0.05f);
        Assert.Equal("Hi", text.text);

        // Space on a fully typed line advances to the next line and swaps the emotion flag. Space
        // on a partly typed line completes it at once, as the second press shows.
        Press(KeyCode.Space);
        Assert.False(spirit.GetBool("proud"));
        Assert.True(spirit.GetBool("sad"));
        Frames(3, 0.05f);
        Assert.Equal("Yo", text.text);
        Assert.False(blip.isPlaying);

        Press(KeyCode.Space);
        Host.Frame();
        Assert.Equal("Yonder", text.text);
        // Space on the last complete line empties the queue, clears the text and drops the last
        // emotion.
        Press(KeyCode.Space);
        Assert.Empty(speaker.toSpeak);
        Assert.Equal("", text.text);
        Assert.False(spirit.GetBool("sad"));
    }

    [Fact]
    public void Failure_speaker_powers_the_player_then_sets_the_ending_and_goes_to_credits()
    {
        // A powered failure speaker sets the player's powered flag while typing. Only after the
        // speech finishes does it copy its ending into DataSaver and trigger the credits.
        speaker.failureSpeaker = true;
        speaker.toSpeak = new[] { "Go." };
        speaker.tones = new[] { 1f };
        speaker.powered = true;
        speaker.ending = 3;

        Frames(12, 0.05f);
        Assert.Equal("Go.", text.text);
        Assert.True(playerAnimator.GetBool("powered"));
        Assert.Equal(0, DataSaver.ending);
        Assert.False(playerAnimator.GetBool("toCredits"));

        FinishSpeech();
        Host.Frame();
        Assert.Equal(3, DataSaver.ending);
        Assert.True(playerAnimator.GetBool("toCredits"));
    }

    /// <summary>
    /// The box shows while lines are queued. The prompt shows only once the current line is fully
    /// typed. Both hide when the queue empties.
    /// </summary>
    [Fact]
    public void Dialogue_box_shows_while_lines_are_queued_and_the_prompt_once_a_line_is_complete()
    {
        Image box = Add<Image>(Obj("Box"));
        Add<DialogueBox>(box.gameObject, b => b.speakerBox = speakerObject);
        Image prompt = Add<Image>(Obj("Prompt"));
        Add<Spacebar>(prompt.gameObject, s => s.speakerBox = speakerObject);
        Host.Frame();
        Assert.False(box.enabled);

        speaker.toSpeak = new[] { "Hello there" };
        speaker.letterDelay = 0.05f;
        Host.Frame();
        Assert.True(box.enabled);
        Assert.False(prompt.enabled);
        Frames(12, 0.05f);
        Assert.True(prompt.enabled);

        FinishSpeech();
        Host.Frame();
        Assert.False(box.enabled);
        Assert.False(prompt.enabled);
    }

    [Fact]
    public void Contact_dialogue_plays_once_with_controls_off_until_it_ends()
    {
        // Contact queues the first set and turns controls off. Controls return when the speech
        // ends, and a second contact queues nothing.
        controller.workingControls = true;
        TriggerDialogue trigger = Touch<TriggerDialogue>();
        Assert.Equal(new[] { "myText0" }, speaker.toSpeak);
        Assert.False(controller.workingControls);

        FinishSpeech();
        Host.Frame();
        Assert.True(controller.workingControls);
        trigger.gameObject.SendMessage("OnTriggerEnter2D", playerCollider);
        Assert.Empty(speaker.toSpeak);
    }

    [Theory]
    [InlineData(1, false)]
    [InlineData(2, true)]
    [InlineData(4, false)]
    public void Spark_gated_dialogue_fires_only_within_its_range(int sparks, bool fires)
    {
        health.numBaubles = sparks;
        controller.workingControls = true;
        Touch<TriggerDialogueBaubles>(t => { t.baubleMin = 2; t.baubleMax = 3; });
        Assert.Equal(fires, speaker.toSpeak.Length > 0);
        Assert.Equal(fires, !controller.workingControls);
    }

    /// <summary>
    /// The fallback is tied to the earlier trigger through gottenTo. It stays silent before the
    /// earlier dialogue starts and while it is running. It speaks only after that dialogue ends and
    /// the earlier trigger reports turnedOff.
    /// </summary>
    [Fact]
    public void Follow_up_dialogue_waits_for_the_earlier_one_to_finish()
    {
        GameObject first = Obj("First");
        TriggerDialogue earlier = Add<TriggerDialogue>(first, t => { FillSets(t); t.whoSpeaks = speakerObject; });
        GameObject second = Obj("Later");
        Add<TriggerDialogueFallback>(second, t => { t.myText0 = new[] { "later" }; t.whoSpeaks = speakerObject; t.gottenTo = first; });
        Host.Frame();
        second.SendMessage("OnTriggerEnter2D", playerCollider);
        Assert.Empty(speaker.toSpeak);

        first.SendMessage("OnTriggerEnter2D", playerCollider);
        second.SendMessage("OnTriggerEnter2D", playerCollider);
        Assert.Equal(new[] { "myText0" }, speaker.toSpeak);
        FinishSpeech();
        Host.Frame();
        Assert.True(earlier.turnedOff);
        second.SendMessage("OnTriggerEnter2D", playerCollider);
        Assert.Equal(new[] { "later" }, speaker.toSpeak);
    }

    /// <summary>
    /// Deaths 0, 1 and 2 each have their own set, and any higher count, such as 7, uses the last
    /// one.
    /// </summary>
    [Theory]
    [InlineData(0, "myText0")]
    [InlineData(1, "myText1")]
    [InlineData(2, "myText2")]
    [InlineData(7, "myText3")]
    public void Death_count_dialogue_picks_its_set(int deaths, string lines)
    {
        PlayerHealth.numDeaths = deaths;
        Touch<TriggerDialogueDeaths>();
        Assert.Equal(new[] { lines }, speaker.toSpeak);
    }

    /// <summary>
    /// Imperfect deaths take priority, then imperfect sparks. Only a run perfect on both gets the
    /// praise lines.
    /// </summary>
    [Theory]
    [InlineData(false, false, "myTextDeaths")]
    [InlineData(true, false, "myTextBaubles")]
    [InlineData(true, true, "myTextPerf")]
    public void Perfect_run_dialogue_puts_deaths_before_sparks_before_praise(bool deathsPerf, bool baublesPerf, string lines)
    {
        DataSaver.deathsPerf = deathsPerf;
        DataSaver.baublesPerf = baublesPerf;
        Touch<TriggerDialoguePerf>();
        Assert.Equal(new[] { lines }, speaker.toSpeak);
    }
}
