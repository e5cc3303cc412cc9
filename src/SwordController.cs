/*
 * Holds the sword's damage and recoil values, which StalkerDamage reads when the sword hits.
 */
using UnityEngine;

public class SwordController : MonoBehaviour
{
	public GameObject myPlayer;
	public float damage;
	public float recoilSpeed;
	public float recoilBounce;
	public float recoilDuration;
}
