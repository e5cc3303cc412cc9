/*
 * Tests the player and the pieces around it. These cover movement and attacks gated by controls,
 * knockback, health and sparks, hurt sounds and music fading, and the following spirit. They also
 * cover sword sounds, colour copying, the credits and scene-loading buttons. The constructor
 * builds the player. Each case then sets controller flags or static counters directly, advances
 * frames, and reads back velocities, animator flags or the active scene name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : SceneTest
{
    public PlayerTests()
    {
        MakePlayer();
    }

    [Fact]
    public void Player_walks_and_swings_only_with_controls_shows_only_when_allowed_and_knockback_overrides()
    {
        // With controls off, holding right and pressing X gives no movement, no sprite and no
        // attack.
        SpriteRenderer sprite = player.GetComponent<SpriteRenderer>();
        Input.Press(KeyCode.RightArrow);
        Press(KeyCode.X);
        Assert.Equal(0, body.velocity.x);
        Assert.False(sprite.enabled);
        Assert.False(playerAnimator.GetBool("attack"));

        controller.workingControls = true;
        controller.workingSprite = true;
        Press(KeyCode.X);
        Assert.Equal(4, body.velocity.x);
        Assert.True(sprite.enabled);
        Assert.True(playerAnimator.GetBool("attack"));

        // A 0.1 s knockback overrides walking with speed 6 in direction -1. After five frames
        // walking at 4 resumes, and releasing the arrow stops the player.
        controller.knockbackSpot = 0.1f;
        controller.knockbackSpeed = 6;
        controller.knockbackDirection = -1;
        Host.Frame();
        Assert.Equal(-6, body.velocity.x);
        Frames(5);
        Assert.Equal(4, body.velocity.x);
        Input.Release(KeyCode.RightArrow);
        Frames(2);
        Assert.Equal(0, body.velocity.x);
    }

    [Fact]
    public void Player_counts_sparks_invulnerability_and_one_death_and_levels_with_a_clean_count()
    {
        // The invulnerability timer counts down by frame time. Going from 0.1 to 0.06 over two
        // frames means default frames of 0.02 s.
        health.iSpot = 0.1f;
        Frames(2);
        Assert.Equal(0.06f, health.iSpot, 4);
        GameObject spark = Obj("Spark", "Bauble");
        // Only the Bauble-tagged collider counts as a spark, and it is destroyed. The untagged
        // rock changes nothing.
        player.SendMessage("OnTriggerEnter2D", Add<Collider2D>(spark));
        player.SendMessage("OnTriggerEnter2D", Add<Collider2D>(Obj("Rock")));
        Assert.Equal(1, health.numBaubles);
        Assert.True(spark == null);

        // Zero health records exactly one death and loads "Again". NextLevel clears the count and
        // loads "Next".
        health.health = 0;
        Frames(3);
        Assert.Equal(1, PlayerHealth.numDeaths);
        Assert.Equal("Again", SceneManager.GetActiveScene().name);

        controller.NextLevel();
        Assert.Equal(0, PlayerHealth.numDeaths);
        Assert.Equal("Next", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Player_sound_hurts_at_a_varied_pitch_and_the_music_starts_and_fades()
    {
        PlayerSound sound = player.GetComponent<PlayerSound>();
        AudioSource hurt = player.GetComponent<AudioSource>();
        Host.Frame();
        sound.PlayHurt();
        Assert.True(hurt.isPlaying);
        // The hurt sound plays at a pitch of about 1 plus or minus 0.3.
        Assert.InRange(hurt.pitch, 0.699f, 1.301f);

        sound.PlayMusic();
        Assert.True(music.isPlaying);
        // Fifty fades leave the volume at 0.5. Sixty more end at 0 instead of going below it.
        for (int i = 0; i < 50; i++)
            sound.FadeMusic();
        Assert.Equal(0.5f, music.volume, 3);
        for (int i = 0; i < 60; i++)
            sound.FadeMusic();
        Assert.Equal(0, music.volume);
    }

    [Fact]
    public void Spirit_follows_beside_the_player_holds_its_hover_spot_or_stays()
    {
        MakeSpeaker();
        // In hover mode, setting BossFight's stage to 1 resets the core's scale to one.
        BossFight boss = Add<BossFight>(spiritObject, b => { b.myPlayer = player; b.whoSpeaks = speakerObject; });
        GameObject core = Obj("Core");
        SpiritFollows follows = Add<SpiritFollows>(core, f =>
        {
            f.myPlayer = player;
            f.mySpirit = spiritObject;
            f.hoverSpot = new Vector2(-3, 4);
            Set(f, "maxSpeed", 0.5f);
            Set(f, "xOffset", 1f);
            Set(f, "yOffset", 2f);
        });
        // The core moves at most 0.5 per axis per frame toward a spot beside the player. With the
        // player at x 5 and scale x -1, the offsets give (4, 2), reached within twenty frames.
        player.transform.position = new Vector3(5, 0, 0);
        player.transform.localScale = new Vector3(-1, 1, 1);
        Host.Frame();
        Assert.Equal(new Vector3(0.5f, 0.5f, 0), core.transform.position);
        Assert.Equal(1, core.transform.localScale.x);
        Frames(20);
        Assert.Equal(new Vector3(4, 2, 0), core.transform.position);

        // Mode 1 heads for hoverSpot whatever the player does. Mode 2 holds the core where it is.
        follows.mode = 1;
        player.transform.position = new Vector3(-10, 0, 0);
        Frames(20);
        Assert.Equal(new Vector3(-3, 4, 0), core.transform.position);
        Assert.Equal(-1, core.transform.localScale.x);
        boss.stage = 1;
        Host.Frame();
        Assert.Equal(Vector3.one, core.transform.localScale);

        follows.mode = 2;
        Frames(5);
        Assert.Equal(new Vector3(-3, 4, 0), core.transform.position);
    }

    [Fact]
    public void Sword_swing_sounds_one_of_four_unless_one_is_sounding_and_can_be_stopped()
    {
        GameObject sword = Obj("Sword");
        AudioSource swing = Add<AudioSource>(sword);
        AudioClip[] clips = { Clip(0.3f), Clip(0.3f), Clip(0.3f), Clip(0.3f) };
        SwordSound sound = Add<SwordSound>(sword, s => { s.swing1 = clips[0]; s.swing2 = clips[1]; s.swing3 = clips[2]; s.swing4 = clips[3]; });
        Host.Frame();
        // A second PlaySwing made while the first 0.3 s clip is playing does not restart it, so
        // six more frames see the clip end. TurnSwingOff stops a swing at once.
        sound.PlaySwing();
        Assert.Contains(swing.clip, clips);
        Frames(10);
        sound.PlaySwing();
        Frames(6);
        Assert.False(swing.isPlaying);

        sound.PlaySwing();
        sound.TurnSwingOff();
        Assert.False(swing.isPlaying);
    }

    [Fact]
    public void Music_volume_is_the_fader_maximum_times_the_music_setting()
    {
        GameObject box = Obj("Music Box");
        AudioSource source = Add<AudioSource>(box);
        Add<SoundFader>(box, f => f.maxVolume = 0.6f);
        // The volume is maxVolume times the music setting, and here it comes out at exactly 0.6.
        Host.Frame();
        Assert.Equal(0.6f, source.volume);
    }

    [Fact]
    public void Sprite_text_and_image_take_the_player_colour_and_the_sprite_keeps_its_alpha()
    {
        // Every changer copies the player's RGB. The sprite keeps its own alpha of 0.3, while the
        // text and image also take the player's 0.8.
        player.GetComponent<SpriteRenderer>().color = new Color(0.2f, 0.4f, 0.6f, 0.8f);
        SpriteRenderer sprite = Add<SpriteRenderer>(Obj("Cape"), s => s.color = new Color(1, 1, 1, 0.3f));
        Add<ColorChanger>(sprite.gameObject);
        Text label = Add<Text>(Obj("Label"));
        Add<ColorChangerText>(label.gameObject);
        Image bar = Add<Image>(Obj("Bar"));
        Add<ColorChangerImage>(bar.gameObject);
        Host.Frame();
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 0.3f), sprite.color);
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 0.8f), label.color);
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 0.8f), bar.color);
    }

    (Text words, RectTransform rect, AudioSource song, Animator fade, CreditCamFader fader) Credits()
    {
        // Builds a main camera with a 100 s song, music box, fader and fade animator. It also
        // builds a Scroller that moves the credits by 1 per frame up to 5 and holds four ending
        // names. It returns the parts the credits tests check.
        GameObject cam = Obj("Main Camera");
        AudioSource song = Add<AudioSource>(cam, a => a.clip = Clip(100));
        Add<MusicBoxSound>(cam);
        CreditCamFader fader = Add<CreditCamFader>(cam);
        Animator fade = Add<Animator>(cam);
        GameObject credits = Obj("Credits");
        RectTransform rect = credits.AddComponent<RectTransform>();
        Text words = Add<Text>(Obj("Credits Text"), t => t.text = "Thanks! ");
        Add<Scroller>(credits, s => { s.scrollSpeed = 1; s.maxScroll = 5; s.creditsText = words; s.myCam = cam; s.end1 = "Dawn"; s.end2 = "Shadow"; s.end3 = "War"; s.end4 = "Peace"; });
        Host.Frame();
        return (words, rect, song, fade, fader);
    }

    [Fact]
    public void Credits_name_the_earned_ending_scroll_then_fade_and_go_to_the_menu()
    {
        DataSaver.ending = 2;
        var credits = Credits();
        // Ending 2 picks the second name, "Shadow", and appends the sentence to the existing text.
        Assert.Equal("Thanks! You earned the Shadow Ending. Can you find the other three?", credits.words.text);
        Assert.True(credits.song.isPlaying);
        Frames(3);
        // Four frames at speed 1 put the credits at y 4, one short of maxScroll 5. The next frame
        // reaches 5, records ending 5, starts the fade and lowers the song by 0.01.
        Assert.Equal(4, credits.rect.position.y);
        Assert.Equal(2, DataSaver.ending);
        Assert.False(credits.fade.GetBool("fade"));

        Host.Frame();
        Assert.Equal(5, DataSaver.ending);
        Assert.True(credits.fade.GetBool("fade"));
        Assert.Equal(0.99f, credits.song.volume, 3);
        // ToMenu loads "Scene_Menu".
        credits.fader.ToMenu();
        Assert.Equal("Scene_Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Credits_without_an_ending_give_a_hint_and_earn_nothing()
    {
        var credits = Credits();
        Assert.EndsWith("You haven't earned any story endings yet. Keep looking!", credits.words.text);
        // Even past maxScroll, no ending is recorded when none was earned.
        Frames(5);
        Assert.Equal(0, DataSaver.ending);
    }

    [Fact]
    public void Scene_buttons_load_their_scenes()
    {
        // Each button loads the scene name it was given.
        Add<WarningText>(Obj("Warning"), w => w.goTo = "Scene_Level1").Onwards();
        Assert.Equal("Scene_Level1", SceneManager.GetActiveScene().name);
        Add<World_Light_Level>(Obj("World Light"), w => w.nextLevel = "Scene_Credits").GoCredits();
        Assert.Equal("Scene_Credits", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Menu_button_hover_powers_the_fake_player()
    {
        GameObject fake = Obj("Fake Player");
        Animator figure = Add<Animator>(fake);
        Add<FakePlayer>(fake);
        GameObject button = Obj("Button");
        Add<ButtonFlash>(button, b => b.myPlayer = fake);
        Host.Frame();
        // Hovering sets the fake player's powered flag, and leaving clears it.
        button.SendMessage("OnMouseEnter", null);
        Assert.True(figure.GetBool("powered"));
        button.SendMessage("OnMouseExit", null);
        Assert.False(figure.GetBool("powered"));
    }
}
