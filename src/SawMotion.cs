/*
 * Drives a spinning hazard that, after a start delay, loops through four timed phases: it pauses,
 * slides from spot1 to spot2, pauses, then slides back. The current phase also sets the audio
 * pitch, and the sound is muted once DataSaver.ending is nonzero. While a player stays in its
 * trigger, it deals damage if the player's iSpot timer allows, spawns one flash object that then
 * follows it, and sets the player's knockback.
 */
using UnityEngine;

public class SawMotion : MonoBehaviour
{
    public float rotationSpeed;

    /// <summary>
    /// Both endpoints are read once in Start, so moving spot1 or spot2 later does not change the
    /// path.
    /// </summary>
    public GameObject spot1;
    private Vector2 spot1Pos;
    public GameObject spot2;
    private Vector3 spot2Pos;

    public float delay;

    public float hang1;
    public float move1;
    public float hang2;
    public float move2;

    private float delaySpot;

    /// <summary>
    /// Seconds elapsed within the current cycle, from 0 up to cycleTotal.
    /// </summary>
    private float cycleSpot;
    private float cycleTotal;

    private new Transform transform;
    private AudioSource myAudio;
    public float stillPitch;
    public float movePitch;

    private float volume;

    public float damage;
    public float knockbackSpeedCaused;
    public float knockbackBounceCaused;
    public float knockbackDurationCaused;

    public GameObject flash;
    private Transform flashPosition;

    // Start is called before the first frame update
    void Start()
    {
        // Cycle length is the sum of all phases, e.g. hang1=1, move1=2, hang2=1, move2=2 gives 6.
        cycleTotal = hang1 + move1 + hang2 + move2;

        delaySpot = delay;

        transform = gameObject.GetComponent<Transform>();

        myAudio = gameObject.GetComponent<AudioSource>();

        spot1Pos = spot1.GetComponent<Transform>().position;
        spot2Pos = spot2.GetComponent<Transform>().position;

        transform.position = spot1Pos;
    }

    // Update is called once per frame
    void Update()
    {
        delaySpot -= Time.deltaTime;

        // Rotates rotationSpeed degrees each frame, not scaled by Time.deltaTime.
        transform.Rotate(0, 0, rotationSpeed);

        if (delaySpot <= 0)
        {
            // Overshoot is carried into the next cycle: with cycleTotal 6, cycleSpot 5.9 and a 0.2
            // step, cycleSpot becomes 0.1.
            if (cycleSpot + Time.deltaTime <= cycleTotal)
                cycleSpot += Time.deltaTime;
            else
            {
                cycleSpot = cycleSpot + Time.deltaTime - cycleTotal;
            }

            //Move1
            if (cycleSpot >= hang1 && cycleSpot <= hang1 + move1)
            {
                // The fraction (cycleSpot - hang1) / move1 runs from 0 to 1 across the phase;
                // cycleSpot 2 with hang1 1 and move1 2 gives 0.5, the midpoint.
                float updateX = spot1Pos.x + (spot2Pos.x - spot1Pos.x) * ((cycleSpot- hang1) / move1);
                float updateY = spot1Pos.y + (spot2Pos.y - spot1Pos.y) * ((cycleSpot- hang1) / move1);

                // Assigning a Vector2 sets z to 0.
                transform.position = new Vector2(updateX, updateY);

                myAudio.pitch = movePitch;
            }
            //Move2
            else if (cycleSpot >= hang1 + move1 + hang2)
            {
                // This phase lasts from hang1 + move1 + hang2 to cycleTotal, so the fraction again
                // runs from 0 to 1, now from spot2 back toward spot1.
                float updateX = spot2Pos.x + (spot1Pos.x - spot2Pos.x) * ((cycleSpot - (hang1 + move1 + hang2)) / move2);
                float updateY = spot2Pos.y + (spot1Pos.y - spot2Pos.y) * ((cycleSpot - (hang1 + move1 + hang2)) / move2);

                transform.position = new Vector2(updateX, updateY);

                myAudio.pitch = movePitch;
            }
            else
            {
                // Both pause phases land here, and position is left where the last move put it.
                myAudio.pitch = stillPitch;
            }
        }

        // Keeps the spawned flash on the saw's current position.
        if (flashPosition != null)
        {
            flashPosition.position = transform.position;
        }

        if (DataSaver.ending != 0)
        {
            myAudio.volume = 0;
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            PlayerController otherPlayer = other.attachedRigidbody.gameObject.GetComponent<PlayerController>();
            Rigidbody2D playerRigidbody = other.attachedRigidbody;
            Transform playerTransform = other.attachedRigidbody.gameObject.GetComponent<Transform>();
            PlayerHealth otherHealth = other.attachedRigidbody.gameObject.GetComponent<PlayerHealth>();

            // Damage only applies while iSpot is zero or below, and setting it to iTime stops this
            // check from hitting again until it is back down.
            if (otherHealth.iSpot <= 0)
            {
                otherHealth.iSpot = otherHealth.iTime;
                otherHealth.health -= damage;
                otherPlayer.gameObject.GetComponent<PlayerSound>().PlayHurt();
            }

            // Only one flash is created per saw, at the first contact, and it is reused afterward.
            if (flashPosition == null)
            {
                GameObject flashObj = Instantiate(flash, transform.position, Quaternion.identity);

                flashPosition = flashObj.GetComponent<Transform>();
            }

            otherPlayer.knockbackSpeed = knockbackSpeedCaused;
            otherPlayer.knockbackSpot = knockbackDurationCaused;
            // Horizontal velocity is kept and only the vertical speed is replaced with the bounce.
            playerRigidbody.velocity = new Vector2 (playerRigidbody.velocity.x, knockbackBounceCaused);
            // Gives +1 when the player is right of the saw, or level with it, and -1 when left.
            otherPlayer.knockbackDirection = Mathf.Sign(playerTransform.position.x - transform.position.x);
        }
    }
}
