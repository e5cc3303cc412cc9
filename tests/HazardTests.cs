/*
 * Tests the hazards against a player built in the constructor: the patrolling stalker with its
 * sight, contact damage and sword hits, the saw shuttling between two spots, and the turret and
 * its bullets. Helpers build each hazard with fixed numbers so the asserts can check exact speeds,
 * knockback and timing. Damage is triggered by sending OnTriggerStay2D or OnTriggerEnter2D with
 * the player's collider or a sword's collider. Results are read back from the player's health and
 * controller and from the stalker's rigidbody; one hit of damage 1 takes the player's health to 2.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HazardTests : SceneTest
{
    public HazardTests()
    {
        MakePlayer();
    }

    /// <summary>
    /// Set by MakeStalker so each case can read the stalker's AI, body and audio.
    /// </summary>
    GameObject stalker;
    StalkerAI ai;
    Rigidbody2D stalkerBody;
    AudioSource stalkerAudio;

    /// <summary>
    /// Builds the stalker on the Enemy tag and layer, with one "View" child at (0.5, 0.25) used as
    /// its view, front and rear point. It has 2 health, 0.5 s of invulnerability, a 0.5 s anger
    /// clip and a 1 s death clip. StalkerDamage gets separate knockback numbers for hitting the
    /// player and for being hit by the sword. The player is placed at (-5, 0), where the stalker
    /// stays calm, before the first frame.
    /// </summary>
    void MakeStalker()
    {
        stalker = Obj("Stalker", "Enemy");
        stalker.layer = LayerMask.NameToLayer("Enemy");
        GameObject view = Obj("View");
        view.transform.position = new Vector3(0.5f, 0.25f, 0);
        view.transform.SetParent(stalker.transform);
        stalkerBody = Add<Rigidbody2D>(stalker);
        Add<Animator>(stalker);
        stalkerAudio = Add<AudioSource>(stalker);
        Add<Collider2D>(stalker);
        ai = Add<StalkerAI>(stalker, a =>
        {
            Set(a, "viewPoint", view);
            Set(a, "frontPoint", view);
            Set(a, "rearPoint", view);
            a.flashPoint = Obj("Flash Point");
            a.health = 2;
            a.iTime = 0.5f;
            a.angerSound = Clip(0.5f);
            a.deathSound = Clip(1);
        });
        Add<StalkerDamage>(stalker, d =>
        {
            d.damage = 1;
            d.knockbackSpeedCaused = 5;
            d.knockbackDurationCaused = 0.3f;
            d.knockbackBounceCaused = 2;
            d.knockbackSpeedTaken = 3;
            d.knockbackDurationTaken = 0.2f;
            d.knockbackBounceTaken = 1;
            d.flash = Obj("Flash");
            d.toPlayHurt = new[] { Clip() };
        });
        player.transform.position = new Vector3(-5, 0, 0);
        Host.Frame();
    }

    /// <summary>
    /// Creates a PlayerAttack sword under the player with 1 damage and a recoil of speed 2, bounce
    /// 1 and 0.25 s. It returns the collider so tests can pass it in trigger messages.
    /// </summary>
    Collider2D Sword()
    {
        GameObject sword = Obj("Sword", "PlayerAttack");
        sword.transform.SetParent(player.transform);
        Add<SwordController>(sword, s => { s.damage = 1; s.recoilSpeed = 2; s.recoilBounce = 1; s.recoilDuration = 0.25f; });
        return Add<Collider2D>(sword);
    }

    [Fact]
    public void Stalker_patrols_in_surges_angers_at_the_player_in_sight_and_dies_after_its_sound()
    {
        MakeStalker();
        // Over forty frames of patrol, the speed must stay between 0 and 2 yet vary by more than
        // 1, which shows the surges.
        float[] speeds = Enumerable.Range(0, 40).Select(_ => { Host.Frame(); return stalkerBody.velocity.x; }).ToArray();
        Assert.All(speeds, s => Assert.InRange(s, 0, 2));
        Assert.True(speeds.Max() - speeds.Min() > 1);
        Assert.False(ai.angered);

        // With the player at (5, 0) in sight, two frames are enough for the stalker to anger, play
        // its anger clip and drop to speed 0.1.
        player.transform.position = new Vector3(5, 0, 0);
        Frames(2);
        Assert.True(ai.angered);
        Assert.True(stalker.GetComponent<Animator>().GetBool("angered"));
        Assert.Same(ai.angerSound, stalkerAudio.clip);
        Assert.Equal(0.1f, stalkerBody.velocity.x, 4);

        Frames(30);
        // Zero health starts the dying state and its sound. After realDie the object survives at
        // least one more frame and is gone within sixty.
        ai.health = 0;
        Host.Frame();
        Assert.True(ai.dying && stalker.GetComponent<Animator>().GetBool("dying"));
        Assert.Same(ai.deathSound, stalkerAudio.clip);
        ai.realDie();
        Host.Frame();
        Assert.True(stalker != null);
        Frames(60);
        Assert.True(stalker == null);
    }

    [Fact]
    public void Stalker_sight_is_blocked_by_ground()
    {
        // A Ground-layer wall at x 2 sits between the view point and the player at x 5, so it
        // blocks sight. Moved to x 8, it no longer blocks it.
        GameObject wall = Obj("Wall", "Ground");
        wall.layer = LayerMask.NameToLayer("Ground");
        wall.transform.position = new Vector3(2, 0, 0);
        Add<Collider2D>(wall);
        MakeStalker();
        player.transform.position = new Vector3(5, 0, 0);
        Frames(2);
        Assert.False(ai.angered);

        wall.transform.position = new Vector3(8, 0, 0);
        Frames(2);
        Assert.True(ai.angered);
    }

    [Fact]
    public void Stalker_contact_hurts_and_knocks_the_player_away_unless_it_is_dying()
    {
        MakeStalker();
        player.transform.position = new Vector3(1, 0, 0);
        // The player is on the stalker's right, so contact knocks it in direction +1 with speed 5
        // for 0.3 s, and the upward velocity equals the bounce of 2. A flash is spawned under the
        // flash point.
        stalker.SendMessage("OnTriggerStay2D", playerCollider);
        Assert.Equal(2, health.health);
        Assert.Equal((5f, 0.3f, 1f, 2f), (controller.knockbackSpeed, controller.knockbackSpot, controller.knockbackDirection, body.velocity.y));
        Assert.Same(ai.flashPoint.transform, GameObject.Find("Flash(Clone)").transform.parent);

        // Clearing the invulnerability timer shows that the dying flag alone prevents the second
        // hit.
        health.iSpot = 0;
        ai.dying = true;
        stalker.SendMessage("OnTriggerStay2D", playerCollider);
        Assert.Equal(2, health.health);
    }

    [Fact]
    public void Sword_hurts_and_knocks_the_stalker_back_and_recoils_the_player()
    {
        MakeStalker();
        player.transform.position = new Vector3(-1, 0, 0);
        Collider2D blade = Sword();
        // Two hits in a row cost one health, because the stalker's 0.5 s invulnerability blocks
        // the second. The stalker takes a 0.2 s knockback toward +1 with bounce 1, and the player
        // recoils by the sword's numbers toward -1.
        stalker.SendMessage("OnTriggerStay2D", blade);
        stalker.SendMessage("OnTriggerStay2D", blade);
        Assert.Equal(1, ai.health);
        Assert.Equal((0.2f, 1f, 1f), (ai.knockbackSpot, ai.knockbackDirection, stalkerBody.velocity.y));
        Assert.True(stalkerAudio.isPlaying);
        Assert.Equal((0.25f, 2f, -1f, 1f), (controller.knockbackSpot, controller.knockbackSpeed, controller.knockbackDirection, body.velocity.y));

        Host.Frame();
        // On the next frame the stalker moves at its taken knockback speed of 3, and its scale x
        // becomes -1.
        Assert.Equal(3, stalkerBody.velocity.x);
        Assert.Equal(-1, stalker.transform.localScale.x);
    }

    [Fact]
    public void A_spent_contact_knockback_leaves_no_speed_to_outweigh_the_sword_recoil()
    {
        MakeStalker();
        player.transform.position = new Vector3(1, 0, 0);
        stalker.SendMessage("OnTriggerStay2D", playerCollider);
        Frames(20);
        // Twenty frames run the 0.3 s contact knockback out. The later sword hit must therefore
        // leave the sword's recoil speed of 2 to the left, giving velocity x -2, instead of the
        // earlier speed of 5.
        Assert.True(controller.knockbackSpot <= 0);

        player.transform.position = stalker.transform.position + new Vector3(-1, 0, 0);
        stalker.SendMessage("OnTriggerStay2D", Sword());
        Host.Frame();
        Assert.Equal((2f, -1f, -2f), (controller.knockbackSpeed, controller.knockbackDirection, body.velocity.x));
    }

    [Fact]
    public void Ground_turns_the_stalker_only_while_it_is_calm()
    {
        MakeStalker();
        GameObject bonk = Obj("Bonk");
        Add<BonkTurner>(bonk, b => b.myStalker = stalker);
        Collider2D ground = Add<Collider2D>(Obj("Ground", "Ground"));
        Host.Frame();
        // Ground touching the BonkTurner flips a calm stalker to scale x -1. Once the stalker is
        // angered, a second touch leaves it at -1.
        bonk.SendMessage("OnTriggerStay2D", ground);
        Assert.Equal(-1, stalker.transform.localScale.x);

        ai.angered = true;
        bonk.SendMessage("OnTriggerStay2D", ground);
        Assert.Equal(-1, stalker.transform.localScale.x);
    }

    /// <summary>
    /// The saw starts at the origin, with spot2 at x 4. Each hold lasts 1 s and each move 2 s, with
    /// pitch 1 when still and 1.5 when moving. Contact deals 1 damage with a 0.2 s knockback of
    /// speed 4.
    /// </summary>
    GameObject Saw()
    {
        GameObject spot1 = Obj("Spot 1");
        GameObject spot2 = Obj("Spot 2");
        spot2.transform.position = new Vector3(4, 0, 0);
        GameObject saw = Obj("Saw");
        Add<AudioSource>(saw);
        Add<SawMotion>(saw, s =>
        {
            s.spot1 = spot1;
            s.spot2 = spot2;
            s.hang1 = 1;
            s.move1 = 2;
            s.hang2 = 1;
            s.move2 = 2;
            s.stillPitch = 1;
            s.movePitch = 1.5f;
            s.damage = 1;
            s.knockbackSpeedCaused = 4;
            s.knockbackDurationCaused = 0.2f;
            s.flash = Obj("Flash");
        });
        return saw;
    }

    [Fact]
    public void Saw_holds_moves_to_spot2_holds_and_moves_back_on_its_cycle()
    {
        GameObject saw = Saw();
        float[] xs = new float[15];
        float[] pitches = new float[15];
        for (int i = 0; i < xs.Length; i++)
        {
            Host.Frame(0.5f);
            xs[i] = saw.transform.position.x;
            pitches[i] = saw.GetComponent<AudioSource>().pitch;
        }
        // Sampled every 0.5 s, the saw holds at 0, moves 4 units in 2 s (1 per frame), holds at 4,
        // returns, holds and starts again. The pitch switches to 1.5 on the sample that ends each
        // hold.
        Assert.Equal(new float[] { 0, 0, 1, 2, 3, 4, 4, 4, 3, 2, 1, 0, 0, 0, 1 }, xs);
        Assert.Equal(new[] { 1, 1.5f, 1.5f, 1.5f, 1.5f, 1.5f, 1, 1.5f }, pitches.Take(8));
    }

    [Fact]
    public void Saw_contact_respects_invulnerability_knocks_the_player_away_and_one_flash_follows()
    {
        GameObject saw = Saw();
        player.transform.position = new Vector3(-1, 0, 0);
        Host.Frame();
        // The player at x -1 is to the saw's left, so the knockback direction is -1.
        saw.SendMessage("OnTriggerStay2D", playerCollider);
        Assert.Equal(2, health.health);
        Assert.Equal((4f, 0.2f, -1f), (controller.knockbackSpeed, controller.knockbackSpot, controller.knockbackDirection));
        GameObject flash = GameObject.Find("Flash(Clone)");
        flash.name = "First";

        // A second contact inside the invulnerability window costs nothing and spawns no new
        // flash. The first flash keeps following the saw, and after sixty frames a contact hurts
        // again.
        saw.SendMessage("OnTriggerStay2D", playerCollider);
        Assert.Equal(2, health.health);
        Assert.Null(GameObject.Find("Flash(Clone)"));
        Frames(60);
        Assert.Equal(saw.transform.position, flash.transform.position);
        Assert.NotEqual(0, saw.transform.position.x);
        saw.SendMessage("OnTriggerStay2D", playerCollider);
        Assert.Equal(1, health.health);
    }

    [Fact]
    public void Turret_fires_from_its_mirrored_spot_every_pause_and_bullets_keep_sounding()
    {
        // The bullet template carries BulletMotion, a hum source and two 0.1 s clips for
        // BulletSound.
        GameObject bullet = Obj("Bullet");
        Add<BulletMotion>(bullet);
        AudioSource hum = Add<AudioSource>(bullet);
        Add<BulletSound>(bullet, s => s.toPlay = new[] { Clip(0.1f), Clip(0.1f) });
        GameObject turret = Obj("Turret");
        turret.transform.position = new Vector3(10, 0, 0);
        turret.transform.localScale = new Vector3(-1, 1, 1);
        AudioSource shot = Add<AudioSource>(turret);
        // With scale x -1 the turret mirrors its fire spot, so an offset of (0.5, 0.2) from x 10
        // fires from (9.5, 0.2) at 180 degrees. Because of the 1 s pause, the first bullet appears
        // on the fourth 0.25 s frame.
        Add<TurretFires>(turret, t => { t.fireSpotX = 0.5f; t.fireSpotY = 0.2f; t.firePause = 1; t.fireSpeed = 3; t.bulletFired = bullet; t.flash = Obj("Flash"); t.toPlay = new[] { Clip() }; });
        Frames(3, 0.25f);
        Assert.Null(GameObject.Find("Bullet(Clone)"));
        Host.Frame(0.25f);
        GameObject fired = GameObject.Find("Bullet(Clone)");
        Assert.Equal(new Vector3(9.5f, 0.2f, 0), fired.transform.position);
        Assert.Equal(180, fired.transform.rotation.eulerAngles.z, 3);
        Assert.True(shot.isPlaying);
        Host.Frame(0.25f);
        // At speed 3, one 0.25 s frame moves the bullet 0.75, from 9.5 to 8.75.
        Assert.Equal(8.75f, fired.transform.position.x, 4);

        for (int i = 0; i < 20; i++)
        {
            Host.Frame(0.05f);
            Assert.True(hum.isPlaying);
            Assert.InRange(hum.pitch, 0.799f, 1.191f);
        }
    }

    [Fact]
    public void Bullets_hurt_and_knock_the_player_pass_through_swords_and_vanish_on_anything_else()
    {
        // Spawns a bullet heading along (-1, 1) at speed 2 with 1 damage, framed once so it starts
        // moving.
        GameObject Shot()
        {
            GameObject bullet = Obj("Bullet");
            Add<BulletMotion>(bullet, b => { b.bulletSpeed = 2; b.bulletDirection = new Vector3(-1, 1, 0); b.damage = 1; b.flash = Obj("Flash"); });
            Host.Frame();
            return bullet;
        }
        GameObject first = Shot();
        // A sword collider lets the bullet pass and does not destroy it.
        first.SendMessage("OnTriggerEnter2D", Sword());
        Assert.True(first != null);

        first.SendMessage("OnTriggerEnter2D", playerCollider);
        Assert.Equal(2, health.health);
        // The knockback direction is the x of the normalised heading, -1/sqrt(2), about -0.7071.
        // The bullet is destroyed and leaves a flash.
        Assert.Equal(-0.7071f, controller.knockbackDirection, 3);
        Assert.True(first == null);
        Assert.NotNull(GameObject.Find("Flash(Clone)"));

        GameObject second = Shot();
        second.SendMessage("OnTriggerEnter2D", Add<Collider2D>(Obj("Ground", "Ground")));
        Assert.True(second == null);
    }
}
