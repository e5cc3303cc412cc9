/*
 * Tests for BossFight on the spirit object: stage changes driven by the boss's health, contact
 * damage and knockback on the player, sword damage limited by invulnerability, and the eight-way
 * bullet volleys. The constructor builds the whole arena for each test, then runs one frame. The
 * arena has a music box, a blocker and two refuel groups that start hidden, a Bullet template, and
 * the boss with its numbers. Attack sets the boss's health and then calls DoAttack, so each call
 * shows the stage that this health leads to.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BossTests : SceneTest
{
    readonly BossFight boss;
    readonly AudioSource musicBox;
    readonly GameObject blocker;
    readonly GameObject refuel1;
    readonly GameObject refuel2;
    /// <summary>
    /// These are animator bool names for the attacks. A plain one is expected in stage 1, and a
    /// firing one only from the second attack of stage 2.
    /// </summary>
    static readonly string[] plainAttacks = { "swoops", "swoops_anti", "rotates", "rotates_anti" };
    static readonly string[] firingAttacks = { "swoops_firing", "swoops_firing_anti", "rotates_firing", "rotates_firing_anti" };

    public BossTests()
    {
        MakePlayer();
        MakeSpeaker();
        controller.workingControls = true;
        musicBox = Add<AudioSource>(Obj("Music Box"));
        blocker = Obj("Blocker");
        refuel1 = Obj("Refuel 1");
        refuel2 = Obj("Refuel 2");
        // These start hidden so the tests can see the boss switch them on.
        foreach (GameObject hidden in new[] { blocker, refuel1, refuel2 })
            hidden.SetActive(false);
        GameObject bullet = Obj("Bullet");
        Add<BulletMotion>(bullet);
        // The spirit starts at y 5; the chase check expects it between 4 and 4.9 after five
        // frames.
        spiritObject.transform.position = new Vector3(0, 5, 0);
        boss = Add<BossFight>(spiritObject, b =>
        {
            FillSets(b);
            b.myPlayer = player;
            b.whoSpeaks = speakerObject;
            b.musicBox = musicBox.gameObject;
            b.bossMusic = Clip(100);
            b.doneMusic = Clip(100);
            b.myBlocker = blocker;
            b.refuel1 = new[] { refuel1 };
            b.refuel2 = new[] { refuel2 };
            b.bullet = bullet;
            b.flash = Obj("Flash");
            // Health 150 sits above the levels the tests cross: 100 gives stage 2, 40 gives stage
            // 3 and 0 gives stage 4.
            b.health = 150;
            b.damage = 1;
            b.iTime = 0.5f;
            b.chaseSpeed = 5;
            b.defeatTarget = new Vector3(3, 9, 0);
            b.knockbackSpeedCaused = 6;
            b.knockbackDurationCaused = 0.3f;
            b.knockbackBounceCaused = 2;
        });
        Host.Frame();
    }

    void Attack(float bossHealth)
    {
        boss.health = bossHealth;
        boss.DoAttack();
    }

    [Fact]
    public void Boss_fight_runs_its_stages_from_speech_to_retreat()
    {
        // The first DoAttack only opens the fight: stage 1, ending 2, boss music, the blocker
        // shown, and the first speech with controls off.
        boss.DoAttack();
        Assert.Equal((1, 2), (boss.stage, DataSaver.ending));
        Assert.Same(boss.bossMusic, musicBox.clip);
        Assert.True(musicBox.isPlaying && blocker.activeSelf);
        Assert.Equal(new[] { "myText0" }, speaker.toSpeak);
        Assert.False(controller.workingControls);
        FinishSpeech();
        Host.Frame();
        Assert.True(controller.workingControls);

        Attack(150);
        Assert.Equal(1, boss.stage);
        Assert.Contains(plainAttacks, spirit.GetBool);

        // Dropping to 100 moves to stage 2 and speaks first, so the firing attacks appear only on
        // the next call after the speech.
        Attack(100);
        Assert.Equal(2, boss.stage);
        Assert.True(refuel1.activeSelf);
        Assert.Equal(new[] { "myText1" }, speaker.toSpeak);
        Assert.DoesNotContain(firingAttacks, spirit.GetBool);
        FinishSpeech();
        Attack(100);
        Assert.Contains(firingAttacks, spirit.GetBool);

        Attack(40);
        Assert.Equal(3, boss.stage);
        Assert.True(refuel2.activeSelf);
        FinishSpeech();
        Attack(40);
        Assert.True(spirit.GetBool("chasing"));
        // In stage 3 the boss chases; after five frames it has moved down from y 5 but not below
        // 4.
        Frames(5);
        Assert.InRange(spiritObject.transform.position.y, 4, 4.9f);

        Attack(0);
        Assert.Equal(4, boss.stage);
        Assert.Same(boss.doneMusic, musicBox.clip);
        Assert.False(spirit.GetBool("chasing"));
        // These frames give the defeated boss enough time to reach defeatTarget (3, 9, 0) exactly.
        Frames(200);
        Assert.Equal(boss.defeatTarget, spiritObject.transform.position);
        Assert.False(controller.workingControls);

        // Onwards records ending 4 and starts the player's leveling.
        boss.Onwards();
        Assert.Equal(4, DataSaver.ending);
        Assert.True(playerAnimator.GetBool("leveling"));
    }

    [Fact]
    public void Boss_contact_hurts_and_knocks_the_player_only_once_the_fight_is_on()
    {
        // Before stage 1, contact does nothing to the player's health.
        spiritObject.SendMessage("OnTriggerEnter2D", playerCollider);
        Assert.Equal(3, health.health);

        boss.stage = 1;
        spiritObject.SendMessage("OnTriggerEnter2D", playerCollider);
        Assert.Equal(2, health.health);
        Assert.True(player.GetComponent<AudioSource>().isPlaying);
        // The knockback copies the boss's settings: speed 6, duration 0.3, direction 1, and an
        // upward velocity of 2 from knockbackBounceCaused.
        Assert.Equal((6f, 0.3f, 1f, 2f), (controller.knockbackSpeed, controller.knockbackSpot, controller.knockbackDirection, body.velocity.y));
        Assert.NotNull(GameObject.Find("Flash(Clone)"));
        // A second contact straight after the first takes no more health.
        spiritObject.SendMessage("OnTriggerEnter2D", playerCollider);
        Assert.Equal(2, health.health);
    }

    [Fact]
    public void Sword_hits_hurt_the_boss_once_per_invulnerability_and_make_a_death_mean_war()
    {
        // The sword carries the PlayerAttack tag and hangs under the player.
        GameObject sword = Obj("Sword", "PlayerAttack");
        sword.transform.SetParent(player.transform);
        Add<SwordController>(sword, s => s.damage = 10);
        Collider2D blade = Add<Collider2D>(sword);
        spiritObject.SendMessage("OnTriggerEnter2D", blade);
        // Until fighting is set, sword hits leave the boss at 150.
        Assert.Equal(150, boss.health);

        boss.fighting = true;
        spiritObject.SendMessage("OnTriggerEnter2D", blade);
        // Two hits in a row cost only one hit of 10, taking 150 to 140. After 30 frames, which the
        // test expects to outlast iTime 0.5, the next hit takes the boss to 130.
        spiritObject.SendMessage("OnTriggerEnter2D", blade);
        Assert.Equal(140, boss.health);
        Assert.True(spirit.GetBool("fighting"));
        Frames(30);
        spiritObject.SendMessage("OnTriggerEnter2D", blade);
        Assert.Equal(130, boss.health);

        // The player's health reaching 0 during the fight loads the war failure scene.
        health.health = 0;
        Host.Frame();
        Assert.Equal("Scene_Failure_War", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Boss_fires_bullets_in_eight_directions()
    {
        string[] events = { "fireRight", "fireUpRight", "fireUp", "fireUpLeft", "fireLeft", "fireDownLeft", "fireDown", "fireDownRight" };
        for (int i = 0; i < events.Length; i++)
        {
            // The fire methods are public and are called by name through reflection. Each spawns a
            // Bullet(Clone), which is renamed at once so the next Find gets the new one.
            typeof(BossFight).GetMethod(events[i]).Invoke(boss, null);
            GameObject shot = GameObject.Find("Bullet(Clone)");
            shot.name = events[i];
            Host.Frame();
            BulletMotion motion = shot.GetComponent<BulletMotion>();
            // Event i fires at i × 45 degrees. For example, fireUpLeft is i = 3, so it expects
            // direction (cos 135°, sin 135°) ≈ (-0.7071, 0.7071) and rotation z 135.
            double angle = i * Math.PI / 4;
            Assert.Equal(4, motion.bulletSpeed);
            Assert.Equal(Math.Cos(angle), motion.bulletDirection.x, 4);
            Assert.Equal(Math.Sin(angle), motion.bulletDirection.y, 4);
            Assert.Equal(i * 45, shot.transform.rotation.eulerAngles.z, 2);
        }
    }
}
