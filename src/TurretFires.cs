/*
 * Fires on a timer. Update adds the elapsed time, and each time the total reaches firePause it
 * plays a random clip and spawns a bullet and a flash at an offset from the turret. It then gives
 * the bullet's BulletMotion its speed and direction.
 */
using UnityEngine;

public class TurretFires : MonoBehaviour
{
    public float fireSpeed;
    private Vector3 fireDirection;
    public float firePause;
    public float fireSpotX;
    public float fireSpotY;
    public GameObject bulletFired;
    public GameObject flash;
    public float cycleTime;
    private Transform myTransform;
    private AudioSource myAudio;
    public AudioClip[] toPlay;


    // Start is called before the first frame update
    void Start()
    {
        myTransform = gameObject.GetComponent<Transform>();
        myAudio = gameObject.GetComponent<AudioSource>();
        // Direction and offset follow the scale, so a turret with x scale -1 fires along -x and
        // spawns on its other side. The offsets are scaled only once here.
        fireDirection = new Vector3(myTransform.localScale.x, 0, 0);
        fireSpotX = fireSpotX * myTransform.localScale.x;
        fireSpotY = fireSpotY * myTransform.localScale.y;
    }

    // Update is called once per frame
    void Update()
    {
        cycleTime += Time.deltaTime;
        if (cycleTime >= firePause) {
            // Resetting to zero drops any time left over beyond firePause.
            cycleTime = 0;
            // Integer Range excludes its upper bound, so the index runs from 0 to Length-1.
            int index = Random.Range(0, toPlay.Length);
            myAudio.clip = toPlay[index];
            myAudio.Play();
            Vector3 firePosition = new Vector3(myTransform.position.x + fireSpotX, myTransform.position.y + fireSpotY, myTransform.position.z);
            GameObject newBullet = Instantiate(bulletFired, firePosition, Quaternion.identity);
            BulletMotion newBulletScript = newBullet.GetComponent<BulletMotion>();
            newBulletScript.bulletSpeed = fireSpeed;
            newBulletScript.bulletDirection = fireDirection;
            // Mirrored turrets turn the bullet 180 degrees to match the reversed direction.
            if (myTransform.localScale.x < 0)
            {
                Transform flip = newBullet.GetComponent<Transform>();
                flip.Rotate(0, 0, 180);
            }
            Instantiate(flash, firePosition, Quaternion.identity);
        }
    }
}
