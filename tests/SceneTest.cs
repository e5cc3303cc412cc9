using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene, the game's statics at their defaults and a save folder of
/// its own, and does the engine's part: building objects, frames, keys, contacts and events.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string saveFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    protected GameObject player;
    protected PlayerController controller;
    protected PlayerHealth health;
    protected Collider2D playerCollider;
    protected Animator playerAnimator;
    protected Rigidbody2D body;
    protected AudioSource music;
    protected GameObject spiritObject;
    protected Animator spirit;
    protected GameObject speakerObject;
    protected Speaker speaker;
    protected Text text;

    protected SceneTest()
    {
        Host.Reset();
        DataSaver.ending = 0;
        DataSaver.onLevel = 1;
        DataSaver.perfection = DataSaver.baublesPerf = DataSaver.deathsPerf = true;
        DataSaver.l1p = DataSaver.l2p = DataSaver.l3p = DataSaver.l4p = true;
        DataSaver.l1b = DataSaver.l1d = DataSaver.l2b = DataSaver.l2d = DataSaver.l3b = DataSaver.l3d = DataSaver.l4b = DataSaver.l4d = 0;
        DataSaver.shame = "caused horrible glitches in the game (because this message is never supposed to display)";
        PlayerHealth.numDeaths = 0;
        Application.persistentDataPath = saveFolder;
    }

    public void Dispose()
    {
        if (Directory.Exists(saveFolder))
            Directory.Delete(saveFolder, true);
    }

    protected static GameObject Obj(string name = "Object", string tag = "Untagged") => new GameObject(name) { tag = tag };

    protected static T Add<T>(GameObject go, Action<T> setup = null) where T : Component, new()
    {
        T part = go.AddComponent<T>();
        setup?.Invoke(part);
        return part;
    }

    protected static Component Add(GameObject go, Type type) =>
        (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(go, null);

    /// <summary>Sets an inspector field, private ones included.</summary>
    protected static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>Gives each public line set its own name as its one line (emotion sets likewise), and tones of 1.</summary>
    protected static void FillSets(object target)
    {
        foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (field.FieldType == typeof(string[]))
                field.SetValue(target, new[] { field.Name });
            else if (field.FieldType == typeof(float[]))
                field.SetValue(target, new[] { 1f });
        }
    }

    protected static AudioClip Clip(float length = 0.05f) => new AudioClip { length = length };

    protected static void Frames(int count, float step = 0.02f)
    {
        for (int i = 0; i < count; i++)
            Host.Frame(step);
    }

    /// <summary>Presses a key for a frame, then runs the frame whose FixedUpdate acts on what Update saw.</summary>
    protected static void Press(KeyCode key)
    {
        Input.Press(key);
        Host.Frame();
        Host.Frame();
    }

    /// <summary>
    /// Presses Shift for a frame that brings no trigger contact, as when no physics step falls on it,
    /// then delivers the next step's contact, as inside a beacon, and lets Shift go.
    /// </summary>
    protected static void Shift(GameObject beacon, Collider2D other, KeyCode key = KeyCode.LeftShift)
    {
        Input.Press(key);
        Host.Frame();
        beacon.SendMessage("OnTriggerStay2D", other);
        Input.Release(key);
        Host.Frame();
    }

    protected void MakePlayer(float hp = 3)
    {
        player = Obj("Player", "Player");
        player.layer = LayerMask.NameToLayer("Player");
        GameObject musicBox = Obj("Music");
        music = Add<AudioSource>(musicBox, a => { a.clip = Clip(100); a.loop = true; });
        controller = Add<PlayerController>(player, c => { c.moveSpeed = 4; c.nextLevel = "Next"; c.deathLevel = "Again"; });
        health = Add<PlayerHealth>(player, h => { h.health = hp; h.maxHealth = hp; h.iTime = 1; });
        Add<PlayerSound>(player, s => { s.toPlayHurt = new[] { Clip() }; s.musicBox = musicBox; });
        Add<AudioSource>(player);
        playerAnimator = Add<Animator>(player);
        body = Add<Rigidbody2D>(player);
        Add<SpriteRenderer>(player);
        playerCollider = Add<Collider2D>(player);
    }

    protected void MakeSpeaker(bool failure = false)
    {
        spiritObject = Obj("Spirit");
        spirit = Add<Animator>(spiritObject);
        text = Add<Text>(Obj("Text"));
        speakerObject = Obj("Speaker");
        speaker = Add<Speaker>(speakerObject, s =>
        {
            s.dialogueText = text;
            s.mySpirit = spiritObject;
            s.toSpeak = new string[0];
            s.toPlay = new[] { Clip(0.01f) };
            s.failureSpeaker = failure;
        });
        Add<AudioSource>(speakerObject);
    }

    /// <summary>Presses Space until the Speaker has nothing left to say.</summary>
    protected void FinishSpeech()
    {
        for (int i = 0; i < 200 && speaker.toSpeak.Length > 0; i++)
            Press(KeyCode.Space);
        Assert.Empty(speaker.toSpeak);
    }

    /// <summary>A dialogue trigger of the given kind with its sets filled, its contact delivered.</summary>
    protected T Touch<T>(Action<T> setup = null) where T : MonoBehaviour, new()
    {
        GameObject trigger = Obj("Trigger");
        T script = Add<T>(trigger, s => { FillSets(s); Set(s, "whoSpeaks", speakerObject); setup?.Invoke(s); });
        Host.Frame();
        trigger.SendMessage("OnTriggerEnter2D", playerCollider);
        return script;
    }
}
