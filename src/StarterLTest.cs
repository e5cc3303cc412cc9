/*
 * Picks opening narration by death count, with perfection mattering only at exactly one death, and
 * gives the Speaker just the lines and the letter delay. Emotions and tones are left as whatever
 * the Speaker already holds. Update sets the waking bool on every frame once toSpeak is empty, and
 * turnOnPlayer enables the sprite and controls without starting music.
 */
using UnityEngine;

public class StarterLTest : MonoBehaviour
{
    // Start is called before the first frame update
	public GameObject myPlayer;
	private PlayerController myPlayerController;
	private string[] narration;
	public string[] narration0;
	public string[] narration1;
	public string[] narration2;
	public string[] narration3;
	public string[] narrationBP;
	public float letterDelay;
	public GameObject mySpeaker;
	private Speaker speakerScript;
	private Animator myAnimator;
    void Start()
    {
        myPlayerController = myPlayer.GetComponent<PlayerController>();
		speakerScript = mySpeaker.GetComponent<Speaker>();
		myAnimator = gameObject.GetComponent<Animator>();
		if(PlayerHealth.numDeaths <= 0)
		{
			narration = narration0;
		}
		else if(PlayerHealth.numDeaths == 1)
		{
			if(DataSaver.perfection)
			{
				narration = narrationBP;
			}
			else
			{
				narration = narration1;
			}
			
		}
		else if(PlayerHealth.numDeaths == 2)
		{
			narration = narration2;
		}
		else
		{
			narration = narration3;
		}
		speakerScript.Reset();
		speakerScript.toSpeak = narration;
		speakerScript.letterDelay = letterDelay;
    }

    // Update is called once per frame
    void Update()
    {
        // There is no once-only flag here, so the bool is set again on every frame after the
        // dialogue ends.
        if(speakerScript.toSpeak.Length == 0)
		{
			myAnimator.SetBool("waking", true);
		}
    }
	public void turnOnPlayer()
	{
		myPlayerController.workingSprite = true;
		myPlayerController.workingControls = true;
	}
}
