using UnityEngine;

/// <summary>
/// The menu's figure of the player; ButtonFlash drives its animator.
/// </summary>
public class FakePlayer : MonoBehaviour
{
	public Animator myAnimator;
	// Start is called before the first frame update
	void Start()
	{
		myAnimator = gameObject.GetComponent<Animator>();
	}
}
