/*
 * Flips the referenced stalker's horizontal facing while this trigger overlaps ground, unless that
 * stalker is angered or falling.
 */
using UnityEngine;

public class BonkTurner : MonoBehaviour
{
	public GameObject myStalker;

	private Transform myStalkerT;
	private StalkerAI myStalkerAI;

    void Start()
    {
        myStalkerT = myStalker.GetComponent<Transform>();
        myStalkerAI = myStalker.GetComponent<StalkerAI>();
    }
    private void OnTriggerStay2D (Collider2D other)
    {
        if (other.CompareTag ("Ground") && myStalkerAI.angered == false && myStalkerAI.falling == false) 
        {
        	// Negating scale x mirrors the stalker left to right.
        	myStalkerT.localScale = new Vector3(myStalkerT.localScale.x * -1, myStalkerT.localScale.y, myStalkerT.localScale.z);
        }
    }
}
