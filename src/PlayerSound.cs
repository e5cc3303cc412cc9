using UnityEngine;

/// <summary>
/// The player's hurt sounds, and the level music on musicBox.
/// </summary>
public class PlayerSound : MonoBehaviour
{
	private AudioSource myAudio;
	public AudioClip[] toPlayHurt;
	public GameObject musicBox;
	private AudioSource myMusic;
	public float fadeStep = 0.01f;
	// Start is called before the first frame update
	void Start()
	{
		myAudio = gameObject.GetComponent<AudioSource>();
		myMusic = musicBox.GetComponent<AudioSource>();
	}
	/// <summary>
	/// One of the hurt clips at a slightly varied pitch, as the enemies' hurt sounds do.
	/// </summary>
	public void PlayHurt()
	{
		myAudio.clip = toPlayHurt[Random.Range(0, toPlayHurt.Length)];
		myAudio.pitch = 1.0f + Random.Range(-30, 31) * .01f;
		myAudio.Play();
	}
	public void PlayMusic()
	{
		myMusic.Play();
	}
	/// <summary>
	/// Called every frame while the music should fade; each call lowers it a step until it is silent.
	/// </summary>
	public void FadeMusic()
	{
		myMusic.volume = Mathf.Max(myMusic.volume - fadeStep, 0);
	}
}
