using UnityEngine;

public class BulletSound : MonoBehaviour
{
    AudioSource myAudio;
    public AudioClip[] toPlay;

    // Start is called before the first frame update
    void Start()
    {
        myAudio = gameObject.GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!myAudio.isPlaying) // If I'm doing nothing...
        {
            // Random.Range with int arguments excludes the upper bound, so any clip index from 0
            // to Length-1 can come up; an empty array would throw here.
            myAudio.clip = toPlay[Random.Range(0, toPlay.Length)]; // ...play a random clip...
            // Integer range -20..19 scaled by 0.01 gives pitch from 0.80 to 1.19, e.g. -5 gives
            // 0.95.
            myAudio.pitch = 1f + (Random.Range(-20, 20) * 0.01f); // ...at a slightly higher or lower pitch...
            myAudio.Play(); // ...and let's go!
        }
    }
}
