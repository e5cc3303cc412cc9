using UnityEngine;

public class SoundFader : MonoBehaviour
{
    public float maxVolume;
    private AudioSource myAudio;

    // Start is called before the first frame update
    void Start()
    {
        myAudio = gameObject.GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // Re-read every step so a change in the music setting applies at once.
        myAudio.volume = maxVolume * DataSaver.musicVolume;
    }
}
