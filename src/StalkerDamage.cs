/*
 * Handles a stalker's trigger overlaps on each physics step, but only while the stalker is not
 * dying. Touching the player deals damage, gated by the player's invulnerability timer, and pushes
 * the player away. A player attack damages the stalker and knocks it back, gated by its own timer,
 * and also makes the player recoil. It writes the timer, health and knockback fields of StalkerAI,
 * PlayerHealth and PlayerController, and those scripts act on the new values.
 */
using UnityEngine;

public class StalkerDamage : MonoBehaviour
{
    private StalkerAI myStalkerAI;
	private Transform myTransform;
    private Rigidbody2D myRigidbody;
	public float damage;
	public float knockbackSpeedCaused;
	public float knockbackBounceCaused;
	public float knockbackDurationCaused;
	public float knockbackSpeedTaken;
	public float knockbackBounceTaken;
	public float knockbackDurationTaken;
	public GameObject flash;
	private AudioSource myAudio;
	public AudioClip[] toPlayHurt;
	// Start is called before the first frame update
	void Start()
	{
		myStalkerAI = gameObject.GetComponent<StalkerAI>();
		myTransform = gameObject.GetComponent<Transform>();
		myRigidbody = gameObject.GetComponent<Rigidbody2D>();
		myAudio = gameObject.GetComponent<AudioSource>();
	}
	void OnTriggerStay2D(Collider2D other)
	{
		if(!myStalkerAI.dying)
		{
			if(other.CompareTag("Player"))
			{
				PlayerController otherController = other.attachedRigidbody.gameObject.GetComponent<PlayerController>();
				Rigidbody2D otherBody = other.attachedRigidbody;
				Transform otherTransform = other.attachedRigidbody.gameObject.GetComponent<Transform>();
				PlayerHealth otherHealth = other.attachedRigidbody.gameObject.GetComponent<PlayerHealth>();
				// Damage waits for iSpot to reach 0 and then resets it to iTime, so contact on
				// every step still hurts at most once per iTime seconds.
				if(otherHealth.iSpot <= 0)
				{
					otherHealth.iSpot = otherHealth.iTime;
					otherHealth.health -= damage;
					otherController.gameObject.GetComponent<PlayerSound>().PlayHurt();
				}
				
				//It might be useful to have a custom transform for object spawning. May end up saving head space. Might lag more.
				Transform otherFlash = myStalkerAI.flashPoint.GetComponent<Transform>();
				// Spawns a flash as a child of flashPoint on every overlapping step, not only when
				// damage lands.
				Object.Instantiate(flash, otherFlash);
				// Knockback is applied on every step whatever the invulnerability state. Its
				// direction is the sign of the player's x minus the stalker's, so the push is away
				// from the stalker.
				otherController.knockbackSpeed = knockbackSpeedCaused;
				otherController.knockbackSpot = knockbackDurationCaused;
				otherBody.velocity = new Vector2(otherBody.velocity.x, knockbackBounceCaused);
				otherController.knockbackDirection = Mathf.Sign(otherTransform.position.x - myTransform.position.x);
			}
			else if(other.CompareTag("PlayerAttack"))
			{
				GameObject player = other.attachedRigidbody.gameObject;
				SwordController playerSword = player.GetComponentInChildren<SwordController>();
				Rigidbody2D playerBody = player.GetComponent<Rigidbody2D>();
				Transform playerTransform = player.GetComponent<Transform>();
				if(myStalkerAI.iSpot <= 0)
				{
					myStalkerAI.iSpot = myStalkerAI.iTime;
					myStalkerAI.health -= playerSword.damage;
					myStalkerAI.knockbackSpot = knockbackDurationTaken;
					// Keeps the player's horizontal velocity and sets the vertical one to the
					// bounce value; the horizontal push then comes from StalkerAI's knockback in
					// FixedUpdate.
					myRigidbody.velocity = new Vector2(playerBody.velocity.x, knockbackBounceTaken);
					myStalkerAI.knockbackSpeed = knockbackSpeedTaken;
					myStalkerAI.knockbackDirection = Mathf.Sign(myTransform.position.x - playerTransform.position.x);
					// The hurt sound is skipped when this hit brings health to 0 or below, so the
					// death sound can play.
					if(!myAudio.isPlaying && myStalkerAI.health > 0)
					{
						myAudio.clip = toPlayHurt[Random.Range(0, toPlayHurt.Length)];
						myAudio.pitch = 1.0f + Random.Range(-30, 31) * .01f;
						myAudio.Play();
					}
				}
				
				//It might be useful to have a custom transform for object spawning. May end up saving head space. Might lag more.
				Transform otherFlash = myStalkerAI.flashPoint.GetComponent<Transform>();
				Object.Instantiate(flash, otherFlash);
				PlayerController playerControl = player.GetComponent<PlayerController>();
				// Recoil only lengthens the knockback: a longer knockback that is already running
				// is kept.
				if(playerControl.knockbackSpot <= playerSword.recoilDuration)
				{
					playerControl.knockbackSpot = playerSword.recoilDuration;
				}
				// The sword's recoil replaces the player's knockback only when that knockback is
				// no stronger, so a stronger contact push is not overridden.
				if(Mathf.Abs(playerControl.knockbackSpeed) <= playerSword.recoilSpeed)
				{
					playerBody.velocity = new Vector2(playerBody.velocity.x, playerSword.recoilBounce);
					playerControl.knockbackSpeed = playerSword.recoilSpeed;
					playerControl.knockbackDirection = Mathf.Sign(playerTransform.position.x - myTransform.position.x);
					Debug.Log(playerControl.knockbackDirection);
				}
			}
		}
	}
}
