using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Walks with the arrow keys and swings the sword, but only while workingControls; the sprite
/// shows only while workingSprite. Knockback from hazards overrides walking while knockbackSpot
/// counts down.
/// </summary>
public class PlayerController : MonoBehaviour
{
	public bool workingControls;
	public bool workingSprite;
	// Set by the final beacon; FailurePath only acts once it is true.
	public bool finished;
	public string nextLevel;
	public string deathLevel;
	public float moveSpeed;
	public float knockbackSpeed;
	public float knockbackSpot;
	public float knockbackDirection;
	public PlayerSound mySound;
	private Rigidbody2D myRigidbody;
	private Animator myAnimator;
	private SpriteRenderer mySprite;
	private KeyCode leftKey = KeyCode.LeftArrow;
	private KeyCode rightKey = KeyCode.RightArrow;
	private KeyCode swingKey = KeyCode.X;
	private bool walkingLeft;
	private bool walkingRight;
	// Start is called before the first frame update
	void Start()
	{
		myRigidbody = gameObject.GetComponent<Rigidbody2D>();
		myAnimator = gameObject.GetComponent<Animator>();
		mySprite = gameObject.GetComponent<SpriteRenderer>();
		mySound = gameObject.GetComponent<PlayerSound>();
	}
	// Update is called once per frame
	void Update()
	{
		// A walk key counts as held from its press until its release, as Speaker does with Space.
		if(Input.GetKeyDown(leftKey))
		{
			walkingLeft = true;
		}
		else if(Input.GetKeyUp(leftKey))
		{
			walkingLeft = false;
		}
		if(Input.GetKeyDown(rightKey))
		{
			walkingRight = true;
		}
		else if(Input.GetKeyUp(rightKey))
		{
			walkingRight = false;
		}
		// The swing itself is the animation's; its events play the sword's sounds.
		if(workingControls && Input.GetKeyDown(swingKey))
		{
			myAnimator.SetTrigger("attack");
		}
		mySprite.enabled = workingSprite;
	}
	void FixedUpdate()
	{
		if(knockbackSpot > 0)
		{
			knockbackSpot -= Time.deltaTime;
			myRigidbody.velocity = new Vector2(knockbackDirection * knockbackSpeed, myRigidbody.velocity.y);
		}
		else
		{
			knockbackSpeed = 0;
			float walk = 0;
			if(workingControls)
			{
				if(walkingRight)
				{
					walk += moveSpeed;
				}
				if(walkingLeft)
				{
					walk -= moveSpeed;
				}
			}
			myRigidbody.velocity = new Vector2(walk, myRigidbody.velocity.y);
		}
	}
	/// <summary>
	/// Called by the end of the "leveling" animation. Each level counts its own deaths, so the count
	/// is cleared before the next level loads, as EndLTest does.
	/// </summary>
	public void NextLevel()
	{
		PlayerHealth.numDeaths = 0;
		SceneManager.LoadScene(nextLevel);
	}
}
