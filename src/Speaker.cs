/*
 * Types a list of dialogue lines into a UI Text one letter at a time, with the typing done in
 * FixedUpdate while Update only records whether the advance key went down. Other scripts load it
 * by calling Reset and then assigning toSpeak, emotions, tones and letterDelay; they poll
 * toSpeak's length, since an empty array means the dialogue is over. In normal mode it turns on an
 * Animator bool named by each line's emotion and plays a pitched blip as letters appear. In
 * failure mode it sets flags on the Player's animator instead, and once the lines run out it
 * records the ending and sends the player to the credits.
 */
using UnityEngine;
using UnityEngine.UI;

public class Speaker : MonoBehaviour
{
	public Text dialogueText;
	public string[] toSpeak;
	/// <summary>
	/// Count of characters of the current line shown so far. It is used as the Substring length, so
	/// it stays between 0 and that line's length.
	/// </summary>
	public int placeInDialogue;
	/// <summary>
	/// Index into toSpeak and also into emotions and tones, so those arrays need at least as many
	/// entries as there are lines.
	/// </summary>
	public int chunkOfDialogue;
	private float letterDelayPoint;
	private KeyCode advanceKey = KeyCode.Space;
	public float letterDelay = 0.05f;
	/// <summary>
	/// Set on the frame the key goes down and cleared on key up or when FixedUpdate consumes it, so
	/// one press acts only once.
	/// </summary>
	private bool advance;
	public GameObject mySpirit;
	private Animator spiritAnimator;
	public string[] emotions;
	public bool failureSpeaker;
	public bool powered;
	public int ending;
	private AudioSource myAudio;
	public AudioClip[] toPlay;
	public float[] tones;
	// Start is called before the first frame update
	void Start()
	{
		myAudio = gameObject.GetComponent<AudioSource>();
		dialogueText.text = string.Empty;
		if(!failureSpeaker)
		{
			spiritAnimator = mySpirit.GetComponent<Animator>();
			// Ten default entries, so a speaker whose callers assign no tones or emotions can
			// still index up to ten lines at normal pitch.
			tones = new float[] {1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f, 1.0f};
		}
		emotions = new string[] {"default", "default", "default", "default", "default", "default", "default", "default", "default", "default"};
	}
    // Update is called once per frame
    void Update()
    {
		if(Input.GetKeyDown(advanceKey))
		{
			advance = true;
		}
		else if(Input.GetKeyUp(advanceKey))
		{
			advance = false;
		}
    }
	void FixedUpdate()
	{
		if(!failureSpeaker)
		{
			if(toSpeak.Length > 0)
			{
				// Set on every tick, so the current line's emotion bool stays on while that line
				// is shown.
				spiritAnimator.SetBool(emotions[chunkOfDialogue], true);
				letterDelayPoint -= Time.deltaTime;
				// The prefix is drawn before placeInDialogue grows, so a new letter shows up on
				// the following tick.
				dialogueText.text = toSpeak[chunkOfDialogue].Substring(0, placeInDialogue);
				if(placeInDialogue < toSpeak[chunkOfDialogue].Length)
				{
					// A press in the middle of a line reveals the whole line instead of moving on
					// to the next one.
					if(advance)
					{
						advance = false;
						placeInDialogue = toSpeak[chunkOfDialogue].Length;
					}
					else if (letterDelayPoint <= 0)
					{
						placeInDialogue++;
						letterDelayPoint = letterDelay;
						// A blip starts only when the previous one has finished, so not every
						// letter sounds, and a tone of 0 mutes the line. Random.Range(-5,6) on
						// ints gives -5 to 5, so a tone of 1.2 plays at a pitch between 1.15 and
						// 1.25.
						if(!myAudio.isPlaying && tones[chunkOfDialogue] != 0)
						{
							myAudio.clip = toPlay[Random.Range(0, toPlay.Length)];
							myAudio.pitch = tones[chunkOfDialogue] + Random.Range(-5,6) * .01f;
							myAudio.Play();
						}
					}
				}
				else
				{
					// With the full line shown, a press clears this emotion's bool, resets the
					// typing state and either moves to the next line or, after the last line,
					// empties toSpeak.
					if(advance)
					{
						spiritAnimator.SetBool(emotions[chunkOfDialogue], false);
						placeInDialogue = 0;
						advance = false;
						letterDelayPoint = letterDelay;
						if(chunkOfDialogue < toSpeak.Length - 1)
						{
							chunkOfDialogue++;
							spiritAnimator.SetBool(emotions[chunkOfDialogue], true);
						}
						else
						{
							chunkOfDialogue = 0;
							toSpeak = new string[0];
							dialogueText.text = string.Empty;
						}
					}
				}
				
			}
		}
		else
		{
			if(toSpeak.Length > 0)
			{
				if(powered)
				{
					// Failure mode keeps setting the player's powered flag on every tick while
					// lines remain.
					GameObject needAnimator = GameObject.Find("Player");
					needAnimator.GetComponent<Animator>().SetBool("powered", true);
				}
				letterDelayPoint -= Time.deltaTime;
				dialogueText.text = toSpeak[chunkOfDialogue].Substring(0, placeInDialogue);
				if(placeInDialogue < toSpeak[chunkOfDialogue].Length)
				{
					if(advance)
					{
						advance = false;
						placeInDialogue = toSpeak[chunkOfDialogue].Length;
					}
					else if (letterDelayPoint <= 0)
					{
						placeInDialogue++;
						letterDelayPoint = letterDelay;
						if(!myAudio.isPlaying && tones[chunkOfDialogue] != 0)
						{
							myAudio.clip = toPlay[Random.Range(0, toPlay.Length)];
							myAudio.pitch = tones[chunkOfDialogue] + Random.Range(-5,6) * .01f;
							myAudio.Play();
						}
					}
				}
				else
				{
					if(advance)
					{
						placeInDialogue = 0;
						advance = false;
						letterDelayPoint = letterDelay;
						if(chunkOfDialogue < toSpeak.Length - 1)
						{
							chunkOfDialogue++;
						}
						else
						{
							chunkOfDialogue = 0;
							toSpeak = new string[0];
							dialogueText.text = string.Empty;
						}
					}
				}
			}
			// This check comes after the typing block, so it also runs on the tick the last line
			// is dismissed and on every later tick while toSpeak stays empty.
			if(toSpeak.Length == 0)
			{
				GameObject needAnimator = GameObject.Find("Player");
				DataSaver.ending = ending;
				needAnimator.GetComponent<Animator>().SetBool("toCredits", true);
			}
		}
	}
	/// <summary>
	/// Empties toSpeak and zeroes the position, so callers must assign their new lines after this
	/// call. letterDelayPoint starts at a full delay, so the first letter waits one interval.
	/// </summary>
	public void Reset()
	{
		placeInDialogue = 0;
		letterDelayPoint = letterDelay;
		chunkOfDialogue = 0;
		toSpeak = new string[0];
		dialogueText.text = string.Empty;
	}
}
