/*
 * Plays one of four swing clips chosen at random, but only when no clip is already playing;
 * TurnSwingOff stops playback.
 */
using UnityEngine;

public class SwordSound : MonoBehaviour
{
	private AudioSource myAudio;
	public AudioClip swing1;
	public AudioClip swing2;
	public AudioClip swing3;
	public AudioClip swing4;
    // Start is called before the first frame update
    void Start()
    {
        myAudio = gameObject.GetComponent<AudioSource>();
    }
	public void PlaySwing()
	{
		if(!myAudio.isPlaying)
		{
			// Random.Range on ints leaves out the upper bound, so it returns 1 to 4 and each value
			// picks one clip.
			int swing = Random.Range(1, 5);
			if(swing == 1)
			{
				myAudio.clip = swing1;
			}
			else if(swing == 2)
			{
				myAudio.clip = swing2;
			}
			else if(swing == 3)
			{
				myAudio.clip = swing3;
			}
			else
			{
				myAudio.clip = swing4;
			}
			myAudio.Play();
		}
	}
	public void TurnSwingOff()
	{
		myAudio.Stop();
	}
}
