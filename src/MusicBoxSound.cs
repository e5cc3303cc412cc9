using UnityEngine;

/// <summary>
/// The credits' music, on the "Main Camera". Scroller calls PlayMusic from its own Start, so the
/// AudioSource is looked up on each call rather than in a Start of this one's.
/// </summary>
public class MusicBoxSound : MonoBehaviour
{
	public float fadeStep = 0.01f;
	public void PlayMusic()
	{
		gameObject.GetComponent<AudioSource>().Play();
	}
	/// <summary>
	/// Called every step while the music should fade; each call lowers it a step until it is silent.
	/// </summary>
	public void FadeMusic()
	{
		AudioSource myAudio = gameObject.GetComponent<AudioSource>();
		myAudio.volume = Mathf.Max(myAudio.volume - fadeStep, 0);
	}
}
