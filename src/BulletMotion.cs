/*
 * Moves a projectile in a straight line, damages and knocks back the player it touches, and
 * destroys itself with a flash on any contact except a player attack.
 */
using UnityEngine;

public class BulletMotion : MonoBehaviour
{
    public float bulletSpeed;
    public Vector3 bulletDirection;

    private Transform myTransform;
    private float maxDistance;

    public float damage;
    public float knockbackSpeedCaused;
    public float knockbackBounceCaused;
    public float knockbackDurationCaused;
    public GameObject flash;
    // Start is called before the first frame update
    void Start()
    {
        myTransform = gameObject.GetComponent<Transform>();
        maxDistance = 1000f;
        // Normalizing makes bulletSpeed a speed in units per second whatever the given vector's
        // length; e.g. (1, 1) becomes about (0.707, 0.707).
        bulletDirection.Normalize();
    }

    private void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so the bullet advances
        // the same amount on every physics tick.
        myTransform.position = myTransform.position + bulletDirection * bulletSpeed * Time.deltaTime;
    }

    private void OnTriggerEnter2D (Collider2D other)
    {
        if (other.CompareTag ("Player")) {
            PlayerController otherScript = other.attachedRigidbody.gameObject.GetComponent<PlayerController>();
            Rigidbody2D otherBody = other.attachedRigidbody;
            PlayerHealth otherHealth = other.attachedRigidbody.gameObject.GetComponent<PlayerHealth>();
            if (otherHealth.iSpot <= 0) {
                otherHealth.iSpot = otherHealth.iTime;
                otherHealth.health -= damage;
                otherScript.gameObject.GetComponent<PlayerSound>().PlayHurt();
            } 
            otherScript.knockbackSpeed = knockbackSpeedCaused;
            otherScript.knockbackSpot = knockbackDurationCaused;
            otherBody.velocity = new Vector2(otherBody.velocity.x, knockbackBounceCaused);
            // The player is pushed along the bullet's horizontal component; a purely vertical
            // bullet gives 0.
            otherScript.knockbackDirection = bulletDirection.x;
        }
        // Sword hits pass through the bullet; any other contact, the player included, destroys it.
        if (!other.CompareTag ("PlayerAttack")) {
            Instantiate (flash, myTransform.position, Quaternion.identity);
            Destroy (gameObject);
        }
    }
}
