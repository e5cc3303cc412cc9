/*
 * Moves this object toward a target on each physics tick by at most maxSpeed per axis, and snaps
 * onto the target once it is within one step. A mode of 0 or below aims at an offset from the
 * player that is mirrored by the player's facing; a mode above 0 and up to 1 aims at the fixed
 * hoverSpot; a mode above 1 leaves the object still. It faces the player while the BossFight stage
 * is 0 or below, and uses unit scale after that.
 */
using UnityEngine;

public class SpiritFollows : MonoBehaviour
{
	public GameObject myPlayer;
	private Transform playerTransform;
	[SerializeField]
	private float maxSpeed;
	[SerializeField]
	private float xOffset;
	[SerializeField]
	private float yOffset;
	private Transform myTransform;
	public GameObject mySpirit;
	private BossFight mySpiritFight;
	private float targetX;
	private float targetY;
	public Vector2 hoverSpot;
	public float mode;
    // Start is called before the first frame update
    void Start()
    {
        playerTransform = myPlayer.GetComponent<Transform>();
		myTransform = gameObject.GetComponent<Transform>();
		mySpiritFight = mySpirit.GetComponent<BossFight>();
    }
    // Update is called once per frame
    void FixedUpdate()
    {
		if(mode <= 1)
		{
			//Spirit should follow instead.
			float playerSign = Mathf.Sign(playerTransform.localScale.x);
			
			
			if(mode <= 0)
			{
				// The sign of the player's x scale flips xOffset, so the spirit keeps to the same
				// side relative to the way the player faces.
				targetX = playerTransform.position.x + xOffset * playerSign;
				targetY = playerTransform.position.y + yOffset;
			}
			else
			{
				targetX = hoverSpot.x;
				targetY = hoverSpot.y;
			}
			
			
			//Pretty sloppy way of obtaining the point of return...
			float myX = myTransform.position.x;
			float myY = myTransform.position.y;
			
			Vector3 vectorPush = new Vector3(targetX - myX, targetY - myY, 0);
			float xAdd;
			
			// Each axis is clamped on its own. With maxSpeed 0.2, a gap of 1.0 moves the object
			// 0.2 this tick, while a gap of 0.1 lands it exactly on the target.
			if(Mathf.Abs(vectorPush[0]) <= maxSpeed)
			{
				xAdd = targetX;
			}
			else
			{
				xAdd = myX + maxSpeed * Mathf.Sign(vectorPush[0]);
			}
			float yAdd;
			if(Mathf.Abs(vectorPush[1]) <= maxSpeed)
			{
				yAdd = targetY;
			}
			else
			{
				yAdd = myY + maxSpeed * Mathf.Sign(vectorPush[1]);
			}
			myTransform.position = new Vector3(xAdd, yAdd, myTransform.position.z);
			//Face correctly.
			if(mySpiritFight.stage <= 0)
			{
				// The x scale becomes +1 or -1 toward the player, which replaces any other x
				// magnitude.
				myTransform.localScale = new Vector3(Mathf.Sign(playerTransform.position.x - myTransform.position.x), myTransform.localScale.y, myTransform.localScale.z);
			}
			else
			{
				myTransform.localScale = Vector3.one;
			}
		}
    }
}
