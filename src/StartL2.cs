/*
 * Chooses the scene's opening narration from the death count and DataSaver.perfection and passes
 * it, with its emotions and tones, to the Speaker. Once the Speaker empties toSpeak, it plays the
 * waking animation and sound a single time. turnOnPlayer then enables the player's sprite,
 * controls and music.
 */
using UnityEngine;

public class StartL2 : MonoBehaviour
{
	public GameObject myPlayer;
	private PlayerController myPlayerController;
	private string[] narration;
	private string[] emotions;
	private float[] tones;
	public string[] narration0Perf;
	public string[] emotions0Perf;
	public float[] tones0Perf;
	public string[] narration0Imp;
	public string[] emotions0Imp;
	public float[] tones0Imp;
	public string[] narration1;
	public string[] emotions1;
	public float[] tones1;
	public string[] narration2;
	public string[] emotions2;
	public float[] tones2;
	public string[] narration3;
	public string[] emotions3;
	public float[] tones3;
	public string[] narrationBP;
	public string[] emotionsBP;
	public float[] tonesBP;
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
		if(PlayerHealth.numDeaths <= 0)
		{
			if(DataSaver.perfection)
			{
				narration = narration0Perf;
				emotions = emotions0Perf;
				tones = tones0Perf;
			}
			else
			{
				// Built at run time so that DataSaver.shame goes into the fourth line. It replaces
				// the inspector value of narration0Imp, while emotions0Imp and tones0Imp still
				// come from the inspector and must cover these six lines.
				narration0Imp = new string[] {"Alright. Another day. Or night?", 
					"Another beacon to rekindle.", 
					"Let’s hope you can do a little better than last time.", 
					"Remember how you " + DataSaver.shame + "?", 
					"I certainly do.", 
					"Get out of bed. Let’s go."};
				narration = narration0Imp;
				emotions = emotions0Imp;
				tones = tones0Imp;
			}
			
		}
		else if(PlayerHealth.numDeaths == 1)
		{
			// With one death, perfection picks the BP set. From two deaths on, perfection no
			// longer matters.
			if(DataSaver.perfection)
			{
				narration = narrationBP;
				emotions = emotionsBP;
				tones = tonesBP;
			}
			else
			{
				narration = narration1;
				emotions = emotions1;
				tones = tones1;
			}
			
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
		// Reset comes first because it empties toSpeak; assigning after it keeps the new lines.
		speakerScript.Reset();
		speakerScript.toSpeak = narration;
		speakerScript.emotions = emotions;
		speakerScript.tones = tones;
		speakerScript.letterDelay = letterDelay;
    }

    // Update is called once per frame
    void Update()
    {
        // woken makes this run once; without it the animator bool and the audio would restart on
        // every frame after the dialogue ends.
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
