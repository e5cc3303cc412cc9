/*
 * Picks one of four narration sets by the player's death count, with three or more deaths sharing
 * the last set, and hands it to the Speaker when the scene starts. Reset has to run before the
 * assignments because it empties toSpeak. When the Speaker's lines run out, Update starts the
 * waking animation and its sound once, and turnOnPlayer then enables the player's sprite, controls
 * and music.
 */
using UnityEngine;

public class StartL1 : MonoBehaviour
{
	public GameObject myPlayer;
	private PlayerController myPlayerController;
	private string[] narration;
	private string[] emotions;
	private float[] tones;
	public string[] narration0;
	public string[] emotions0;
	public float[] tones0;
	public string[] narration1;
	public string[] emotions1;
	public float[] tones1;
	public string[] narration2;
	public string[] emotions2;
	public float[] tones2;
	public string[] narration3;
	public string[] emotions3;
	public float[] tones3;
	public float letterDelay;
	public GameObject mySpeaker;
	private Speaker speakerScript;
	private Animator myAnimator;
	private bool woken;
    void Start()
    {
        myPlayerController = myPlayer.GetComponent<PlayerController>();
		speakerScript = mySpeaker.GetComponent<Speaker>();
		myAnimator = gameObject.GetComponent<Animator>();
		// The checks run 0 or below, then 1, then 2, then anything larger, so every count maps to
		// exactly one set.
		if(PlayerHealth.numDeaths <= 0)
		{
			narration = narration0;
			emotions = emotions0;
			tones = tones0;
		}
		else if(PlayerHealth.numDeaths == 1)
		{
			narration = narration1;
			emotions = emotions1;
			tones = tones1;
		}
		else if(PlayerHealth.numDeaths == 2)
		{
			narration = narration2;
			emotions = emotions2;
			tones = tones2;
		}
		else
		{
			narration = narration3;
			emotions = emotions3;
			tones = tones3;
		}
		speakerScript.Reset();
		speakerScript.toSpeak = narration;
		speakerScript.emotions = emotions;
		speakerScript.tones = tones;
		speakerScript.letterDelay = letterDelay;
    }

    // Update is called once per frame
    void Update()
    {
        // woken stops the animator bool and the sound from being restarted on every frame once the
        // dialogue is empty.
        if(speakerScript.toSpeak.Length == 0 && !woken)
		{
			woken = true;
			myAnimator.SetBool("waking", true);
			gameObject.GetComponent<AudioSource>().Play();
		}
    }
	public void turnOnPlayer()
	{
		myPlayerController.workingSprite = true;
		myPlayerController.workingControls = true;
		myPlayerController.mySound.PlayMusic();
	}
}
