/*
 * Runs an enemy that walks the way its x scale points and casts a ray ahead from viewPoint to spot
 * the player, switching to a fixed angry speed when it does. Its health, knockback and
 * invulnerability timers are public so StalkerDamage can write them. Update counts the timers down
 * and starts the dying animation at zero health, and FixedUpdate sets the velocity for patrol,
 * anger or knockback. The object is destroyed once realDie has marked it dead and its current
 * sound has finished.
 */
using UnityEngine;

public class StalkerAI : MonoBehaviour
{
	private Rigidbody2D myRigidBody;
	private Transform myTransform;
	private float range = 10000;
	private float realSpeed;
	[SerializeField]
	private float moveSpeed = 1;
	[SerializeField]
	private float moveVariance = 1;
	[SerializeField]
	private float moveLurch = 5;
	[SerializeField]
	private float moveMin = 1;
	[SerializeField]
	private float moveAnger = 0.1f;
	[SerializeField]
	private GameObject viewPoint;
	private Transform viewPointT;
	[SerializeField]
	private GameObject frontPoint;
	private Transform frontPointT;
	public bool falling;
	[SerializeField]
	private GameObject rearPoint;
	private Transform rearPointT;
	[SerializeField]
	private GameObject bonkTester;
	[SerializeField]
	public GameObject flashPoint;
	public bool angered;
	private LayerMask playerLayer;
	public float health;
	public float iTime;
	public float iSpot;
	public float knockbackDuration;
	public float knockbackSpeed;
	public float knockbackBounce;
	public float knockbackSpot;
	public float knockbackDirection;
	private Animator myAnimator;
	private AudioSource myAudio;
	public AudioClip angerSound;
	public AudioClip deathSound;
	public bool dying;
	private bool dead;
	public Collider2D[] myColliders;
	// Start is called before the first frame update
	void Start()
	{
		myRigidBody = gameObject.GetComponent<Rigidbody2D>();
		myTransform = gameObject.GetComponent<Transform>();
		viewPointT = viewPoint.GetComponent<Transform>();
		frontPointT = frontPoint.GetComponent<Transform>();
		rearPointT = rearPoint.GetComponent<Transform>();
		playerLayer = LayerMask.GetMask("Player", "Ground");
		myAnimator = gameObject.GetComponent<Animator>();
		myAudio = gameObject.GetComponent<AudioSource>();
	}
	// Update is called once per frame
	void Update()
	{
		// The mask holds both Player and Ground, so ground between the stalker and the player
		// blocks the ray, and the hit is checked by tag. The ray follows the facing direction over
		// a long fixed range.
		RaycastHit2D playerHit = Physics2D.Raycast(viewPointT.position, new Vector2(myTransform.localScale.x, 0), range, playerLayer);
		if(!dying)
		{
			if(playerHit.collider != null)
			{
				if(playerHit.collider.gameObject.CompareTag("Player"))
				{
					myAnimator.SetBool("angered", true);
					// The anger sound starts only on the change from calm to angered, at a pitch
					// within ±0.5 of 1.0.
					if(!angered && !myAudio.isPlaying && !dying)
					{
						myAudio.clip = angerSound;
						myAudio.pitch = 1.0f + Random.Range(-50, 51) * .01f;
						myAudio.Play();
					}
					angered = true;
				}
				else
				{
					angered = false;
					myAnimator.SetBool("angered", false);
				}
			}
			else
			{
				angered = false;
				myAnimator.SetBool("angered", false);
			}
			
			if(health <= 0 && !dying)
			{
				if(!myAudio.isPlaying)
				{
					myAudio.clip = deathSound;
					myAudio.pitch = 1.0f + Random.Range(-50, 51) * .01f;
					myAudio.Play();
				}
				myAnimator.SetBool("dying", true);
				dying = true;
				
			}
			// The timers count down only while not dying, so a dying stalker keeps whatever
			// knockback it had left.
			knockbackSpot -= Time.deltaTime;
			iSpot -= Time.deltaTime;
		}
		// dead is set through realDie, and the object waits for its audio to stop so the death
		// sound plays out.
		if(dead && !myAudio.isPlaying)
		{
			Destroy(gameObject);
		}
	}
	void FixedUpdate()
	{
		if(knockbackSpot <= 0)
		{
			// While falling, the velocity is left to physics.
			if(!falling)
			{
				if(!angered)
				{
					// Patrol speed pulses with a sine of time. With moveSpeed 1, moveVariance 1
					// and moveMin 1 it swings between 0 and 2 in the facing direction, at a rate
					// set by moveLurch, and the vertical velocity is kept so gravity still
					// applies.
					realSpeed = (myTransform.localScale.x * moveSpeed) * (moveVariance * Mathf.Sin(Time.time * moveLurch) + moveMin);
					myRigidBody.velocity = new Vector2(realSpeed, myRigidBody.velocity.y);
				}
				else
				{
					myRigidBody.velocity = new Vector2(moveAnger * myTransform.localScale.x, myRigidBody.velocity.y);
				}
			}
		}
		else
		{
			float locX = knockbackDirection * knockbackSpeed;
			// During knockback the scale is flipped so the stalker faces opposite the push
			// direction.
			if(Mathf.Sign(knockbackDirection) == Mathf.Sign(myTransform.localScale.x))
			{
				myTransform.localScale = new Vector2(-myTransform.localScale.x, myTransform.localScale.y);
			}
			myRigidBody.velocity = new Vector2(locX, myRigidBody.velocity.y);
		}
		
	}
	public void Die()
	{
		
		
	}
	/// <summary>
	/// Sets the flag that Update waits on before it destroys the object.
	/// </summary>
	public void realDie()
	{
		dead = true;
	}
}
