using UnityEngine;

/// <summary>
/// Picks the scene's opening narration, emotions and tones from PlayerHealth.numDeaths and
/// DataSaver.perfection and loads them into the Speaker. It then watches for toSpeak to empty and
/// starts the waking animation and sound once. Each emotions and tones array must be at least as
/// long as its narration, because the Speaker indexes all three by line.
/// </summary>
public class StartL4 : MonoBehaviour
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
		myAnimator = gameObject.GetComponent<Animator>();
		speakerScript = mySpeaker.GetComponent<Speaker>();
		// Zero or fewer deaths and exactly one death each split on perfection. Two deaths, and
		// three or more, each use a single set.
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
				narration = narration0Imp;
				emotions = emotions0Imp;
				tones = tones0Imp;
			}
			
		}
		else if(PlayerHealth.numDeaths == 1)
		{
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
		// Reset is called before the assignments because it empties toSpeak.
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
