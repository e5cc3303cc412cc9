using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Health, sparks and the death count. Hazards hurt only while iSpot is at or below 0 and then set
/// it to iTime; at 0 health the death is counted once and deathLevel loads.
/// </summary>
public class PlayerHealth : MonoBehaviour
{
	public static int numDeaths;
	public float health;
	public float maxHealth;
	public int numBaubles;
	public float iSpot;
	public float iTime;
	private PlayerController myPlayerController;
	private bool dead;
	// Start is called before the first frame update
	void Start()
	{
		myPlayerController = gameObject.GetComponent<PlayerController>();
	}
	// Update is called once per frame
	void Update()
	{
		iSpot -= Time.deltaTime;
		if(health <= 0 && !dead)
		{
			dead = true;
			numDeaths++;
			// The same level again, or "Scene_Failure_War" once BossFight has set it.
			SceneManager.LoadScene(myPlayerController.deathLevel);
		}
	}
	void OnTriggerEnter2D(Collider2D other)
	{
		// A spark is counted and taken out of the level.
		if(other.CompareTag("Bauble"))
		{
			numBaubles++;
			Destroy(other.gameObject);
		}
	}
}
