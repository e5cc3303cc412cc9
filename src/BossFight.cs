/*
 * Runs a staged boss fight in which each DoAttack call either advances the stage, when health has
 * fallen below that stage's threshold, or starts an attack. A stage change hands a new dialogue
 * set to the Speaker and turns off player controls; Update turns them back on once the speaker's
 * queue is empty. Update records the boss position each frame, and LateUpdate moves from it while
 * chasing the player or, after defeat, toward defeatTarget. Trigger contacts hurt and knock back
 * the player, or take sword damage, and both push the boss away from the player. The fire methods
 * spawn bullets in eight directions.
 */
using UnityEngine;

public class BossFight : MonoBehaviour
{
    private Transform myTransform;
    private Animator myAnimator;
    public GameObject myPlayer;
    private Transform myPlayerTransform;
    private PlayerController myPlayerController;
    private PlayerHealth myPlayerHealth;
    public GameObject whoSpeaks;
    private Speaker speakerScript;
    public string[] myText0;
    public string[] emotions0;
    public float[] tones0;
    public string[] myText1;
    public string[] emotions1;
    public float[] tones1;
    public string[] myText2;
    public string[] emotions2;
    public float[] tones2;
    public string[] myText3;
    public string[] emotions3;
    public float[] tones3;
    public float letterDelay;

    /// <summary>
    /// Animator trigger names: stage 1 picks from indices 0 to 3 and stage 2 from 4 to 7, the
    /// firing variants.
    /// </summary>
    private string[] attacks;

    public float damage;
    public float knockbackSpeedCaused;
    public float knockbackBounceCaused;
    public float knockbackDurationCaused;

    public GameObject myBlocker;

    public float health;

    public float iTime;
    /// <summary>
    /// Seconds left of boss invulnerability, counted down in Update; sword damage lands only when
    /// this is at or below zero.
    /// </summary>
    private float iSpot;

    /// <summary>
    /// Fight phase: 0 before the first DoAttack, 1 to 3 while fighting, 4 after defeat.
    /// </summary>
    public int stage;

    public GameObject[] refuel1;
    public GameObject[] refuel2;

    public GameObject bullet;
    public float fireSpeed = 4f;
    /// <summary>
    /// Health thresholds: reaching stageOne in stage 1 leads to stage 2, stageTwo in stage 2 leads
    /// to stage 3, and stageThree in stage 3 leads to defeat.
    /// </summary>
    public float stageOne = 120f;
    public float stageTwo = 50f;
    public float stageThree;

    public GameObject flash;
    /// <summary>
    /// Transform of the current contact flash, which LateUpdate keeps on the boss; a new flash is
    /// spawned only while this is null.
    /// </summary>
    private Transform flashPosition;

    public bool fighting;
    public bool speaking;
    private bool defeated;
    public Vector3 defeatTarget;

    private bool chasing;
    public float chaseSpeed;

    /// <summary>
    /// Captured in Update, before LateUpdate runs, so the chase and defeat steps move from this
    /// point and overwrite any position change made in between.
    /// </summary>
    private Vector3 startPosition;

    private Vector3 knockbackDirection;
    public float knockbackDurationTaken;
    /// <summary>
    /// Seconds of knockback left; set by GetKnocked and counted down in Update.
    /// </summary>
    private float knockbackSpot;
    public float knockbackSpeedTaken;

    public GameObject musicBox;

    public AudioClip bossMusic;
    public AudioClip doneMusic;
    // Start is called before the first frame update
    void Start()
    {
        myTransform = gameObject.GetComponent<Transform>();
        myAnimator = gameObject.GetComponent<Animator>();
        myPlayerTransform = myPlayer.GetComponent<Transform>();
        myPlayerController = myPlayer.GetComponent<PlayerController>();
        myPlayerHealth = myPlayer.GetComponent<PlayerHealth>();
        speakerScript = whoSpeaks.GetComponent<Speaker>();

        attacks = new string[]{"swoops", "swoops_anti", "rotates", "rotates_anti", "swoops_firing", "swoops_firing_anti", "rotates_firing", "rotates_firing_anti"};
    }

    // Update is called once per frame
    void Update()
    {
        // Both timers keep going below zero; only their comparison with zero matters.
        iSpot -=  Time.deltaTime;
        knockbackSpot -= Time.deltaTime;
        // An empty speaker queue means the dialogue has finished; stage 4 is excluded, so controls
        // stay off after the defeat dialogue.
        if (speakerScript.toSpeak.Length == 0 && stage <= 3) {
            speaking = false;
            myPlayerController.workingControls = true;
        }
        myAnimator.SetBool("speaking", speaking);
        startPosition = myTransform.position;
    }

    private void LateUpdate()
    {
        if (chasing) {
            Vector3 direction = myPlayerTransform.position - startPosition;
            direction.Normalize();
            // Sets scale x to +1 or -1 so the boss faces the player; Mathf.Sign returns 1 for
            // zero.
            myTransform.localScale = new Vector3(Mathf.Sign (direction.x), myTransform.localScale.y, myTransform.localScale.z);
            // Step length is chaseSpeed times frame time; e.g. chaseSpeed 3 at 0.02 s moves 0.06
            // units.
            myTransform.position = startPosition + direction * chaseSpeed * Time.deltaTime;
            // Knockback adds to the chase step rather than replacing it, and it is applied only
            // while chasing.
            if (knockbackSpot >= 0) {
                myTransform.position = myTransform.position + knockbackDirection * knockbackSpeedTaken * Time.deltaTime;
            }
        } else if (defeated) {
            Vector3 direction = defeatTarget - startPosition;
            // Keeps stepping while more than two steps away on either axis, then snaps to the
            // target; e.g. chaseSpeed 3 at 0.02 s snaps once within 0.12 on both axes.
            if (Mathf.Abs (direction.x) >= chaseSpeed * 2 * Time.deltaTime || Mathf.Abs (direction.y) >= chaseSpeed * 2 * Time.deltaTime) {
                direction.Normalize();
                myTransform.localScale = new Vector3(Mathf.Sign (direction.x), myTransform.localScale.y, myTransform.localScale.z);
                myTransform.position = startPosition + direction * chaseSpeed * Time.deltaTime;
            } else {
                myTransform.position = defeatTarget;
            }
        }
        // Keeps the contact flash on the boss as it moves.
        if (flashPosition != null) {
            flashPosition.position = myTransform.position;
        }
    }

    private void OnTriggerEnter2D (Collider2D other)
    {
        // Body contact hurts the player only from stage 1 on and never during dialogue.
        if (other.CompareTag ("Player") && stage >= 1 && speaking == false) {   
            PlayerController otherScript = other.attachedRigidbody.gameObject.GetComponent<PlayerController>();
            Rigidbody2D otherBody = other.attachedRigidbody;
            PlayerHealth otherHealth = other.attachedRigidbody.gameObject.GetComponent<PlayerHealth>();
            // The player's own invulnerability timer blocks repeat damage, but the knockback below
            // is applied on every contact.
            if (otherHealth.iSpot <= 0) {
                otherHealth.iSpot = otherHealth.iTime;
                otherHealth.health -= damage;
                other.GetComponent<PlayerSound>().PlayHurt();
            } 
            otherScript.knockbackSpeed = knockbackSpeedCaused;
            otherScript.knockbackSpot = knockbackDurationCaused;
            otherBody.velocity = new Vector2(otherBody.velocity.x, knockbackBounceCaused);
            // The player is pushed the way the boss faces, not away from its centre.
            otherScript.knockbackDirection = Mathf.Sign(myTransform.localScale.x);
            if (flashPosition == null) {
                GameObject makeFlash = Instantiate (flash, myTransform.position, Quaternion.identity);
                flashPosition = makeFlash.GetComponent<Transform>();
            }
            // Each contact also pushes the boss away from the player.
            GetKnocked();
        } else if (other.CompareTag ("PlayerAttack") && speaking == false && fighting == true) {
            // During boss invulnerability a sword hit deals no damage, but GetKnocked still pushes
            // the boss.
            if (iSpot <= 0) {
                iSpot = iTime;
                health -= other.GetComponent<SwordController>().damage;
                myAnimator.SetBool("fighting", true);
                // From the first sword hit that lands, the player's deathLevel holds this scene
                // name.
                myPlayerController.deathLevel = "Scene_Failure_War";
                if (flashPosition == null) {
                    GameObject makeFlash = Instantiate (flash, myTransform.position, Quaternion.identity);
                    flashPosition = makeFlash.GetComponent<Transform>();
                }
            }
            GetKnocked();
        }
    }

    /// <summary>
    /// Each call checks at most one stage change, because each needs the exact previous stage, e.g.
    /// with thresholds 120 and 50, health dropping from 130 to 40 moves stage 1 to 2 on this call
    /// and 2 to 3 on the next. An attack starts only when no dialogue is running.
    /// </summary>
    public void DoAttack() {
        if (stage == 0) {
            DataSaver.ending = 2;
            AudioSource myAudioSource = musicBox.GetComponent<AudioSource>();
            myAudioSource.pitch = 1;
            myAudioSource.clip = bossMusic;
            myAudioSource.Play();
            stage = 1;
            // The blocker object is turned on when the fight begins.
            myBlocker.SetActive(true);
            myPlayerController.workingControls = false;
            speakerScript.Reset();
            speakerScript.toSpeak = myText0;
            speakerScript.emotions = emotions0;
            speakerScript.tones = tones0;
            speakerScript.letterDelay = letterDelay;
            speaking = true;
        } else if (health <= stageOne && stage == 1) {
            stage = 2;
            myPlayerController.workingControls = false;
            speakerScript.Reset();
            speakerScript.toSpeak = myText1;
            speakerScript.emotions = emotions1;
            speakerScript.tones = tones1;
            speakerScript.letterDelay = letterDelay;
            speaking = true;
            // The refuel objects for this stage are switched on at the moment of the change.
            foreach (GameObject i in refuel1) {
                i.SetActive(true);
            }
        } else if (health <= stageTwo && stage == 2) {
            stage = 3;
            myPlayerController.workingControls = false;
            speakerScript.Reset();
            speakerScript.toSpeak = myText2;
            speakerScript.emotions = emotions2;
            speakerScript.tones = tones2;
            speakerScript.letterDelay = letterDelay;
            speaking = true;
            foreach (GameObject i in refuel2) {
                i.SetActive(true);
            }
        } else if (health <= stageThree && stage == 3) {
            // Defeat stops the chase so LateUpdate moves the boss toward defeatTarget instead.
            chasing = false;
            defeated = true;
            AudioSource myAudioSource = musicBox.GetComponent<AudioSource>();
            myAudioSource.clip = doneMusic;
            myAudioSource.Play();
            myAnimator.SetBool("chasing", false);
            stage = 4;
            myPlayerController.workingControls = false;
            speakerScript.Reset();
            speakerScript.toSpeak = myText3;
            speakerScript.emotions = emotions3;
            speakerScript.tones = tones3;
            speakerScript.letterDelay = letterDelay;
            speaking = true;
        }
        // A stage change sets speaking, so a call that changes the stage starts no attack.
        if (speaking == false) {
            if (stage == 1) {
                // The integer Random.Range excludes its upper bound, giving 0 to 3 here and 4 to 7
                // below.
                int randomIndex = Random.Range(0, 4);
                Debug.Log (randomIndex);
                myAnimator.SetTrigger (attacks[randomIndex]);
            } else if (stage == 2) {
                int randomIndex = Random.Range(4, 8);
                myAnimator.SetTrigger (attacks[randomIndex]);
            } else if (stage >= 3) {
                myAnimator.SetBool ("chasing", true);
                chasing = true;
            }
        }
    }

    /// <summary>
    /// Each fire method spawns a bullet with fireSpeed, a direction whose diagonals are (±1, ±1)
    /// and a z rotation matching that direction in degrees anticlockwise from +x, plus a flash. The
    /// bullet's Start runs later, so it normalizes the direction set here.
    /// </summary>
    public void fireLeft() {
        GameObject circle = Instantiate (bullet, myTransform.position, Quaternion.identity);
        BulletMotion circleScript = circle.GetComponent<BulletMotion>();
        circleScript.bulletSpeed = fireSpeed;
        circleScript.bulletDirection = new Vector2 (-1, 0);
        Transform circleTransform = circle.GetComponent<Transform>();
        circleTransform.Rotate (new Vector3 (0, 0, 180));
        Instantiate (flash, myTransform.position, Quaternion.identity);
    }

    public void fireUpLeft() {
        GameObject circle = Instantiate (bullet, myTransform.position, Quaternion.identity);
        BulletMotion circleScript = circle.GetComponent<BulletMotion>();
        circleScript.bulletSpeed = fireSpeed;
        circleScript.bulletDirection = new Vector2 (-1, 1);
        Transform circleTransform = circle.GetComponent<Transform>();
        circleTransform.Rotate (new Vector3 (0, 0, 135));
        Instantiate (flash, myTransform.position, Quaternion.identity);
    }

    public void fireUp() {
        GameObject circle = Instantiate (bullet, myTransform.position, Quaternion.identity);
        BulletMotion circleScript = circle.GetComponent<BulletMotion>();
        circleScript.bulletSpeed = fireSpeed;
        circleScript.bulletDirection = new Vector2 (0, 1);
        Transform circleTransform = circle.GetComponent<Transform>();
        circleTransform.Rotate (new Vector3 (0, 0, 90));
        Instantiate (flash, myTransform.position, Quaternion.identity);
    }

    public void fireUpRight() {
        GameObject circle = Instantiate (bullet, myTransform.position, Quaternion.identity);
        BulletMotion circleScript = circle.GetComponent<BulletMotion>();
        circleScript.bulletSpeed = fireSpeed;
        circleScript.bulletDirection = new Vector2 (1, 1);
        Transform circleTransform = circle.GetComponent<Transform>();
        circleTransform.Rotate (new Vector3 (0, 0, 45));
        Instantiate (flash, myTransform.position, Quaternion.identity);
    }

    public void fireRight() {
        GameObject circle = Instantiate (bullet, myTransform.position, Quaternion.identity);
        BulletMotion circleScript = circle.GetComponent<BulletMotion>();
        circleScript.bulletSpeed = fireSpeed;
        circleScript.bulletDirection = new Vector2 (1, 0);
        Transform circleTransform = circle.GetComponent<Transform>();
        circleTransform.Rotate (new Vector3 (0, 0, 0));
        Instantiate (flash, myTransform.position, Quaternion.identity);
    }

    public void fireDownRight() {
        GameObject circle = Instantiate (bullet, myTransform.position, Quaternion.identity);
        BulletMotion circleScript = circle.GetComponent<BulletMotion>();
        circleScript.bulletSpeed = fireSpeed;
        circleScript.bulletDirection = new Vector2 (1, -1);
        Transform circleTransform = circle.GetComponent<Transform>();
        circleTransform.Rotate (new Vector3 (0, 0, 315));
        Instantiate (flash, myTransform.position, Quaternion.identity);
    }

    public void fireDown() {
        GameObject circle = Instantiate (bullet, myTransform.position, Quaternion.identity);
        BulletMotion circleScript = circle.GetComponent<BulletMotion>();
        circleScript.bulletSpeed = fireSpeed;
        circleScript.bulletDirection = new Vector2 (0, -1);
        Transform circleTransform = circle.GetComponent<Transform>();
        circleTransform.Rotate (new Vector3 (0, 0, 270));
        Instantiate (flash, myTransform.position, Quaternion.identity);
    }

    public void fireDownLeft() {
        GameObject circle = Instantiate (bullet, myTransform.position, Quaternion.identity);
        BulletMotion circleScript = circle.GetComponent<BulletMotion>();
        circleScript.bulletSpeed = fireSpeed;
        circleScript.bulletDirection = new Vector2 (-1, -1);
        Transform circleTransform = circle.GetComponent<Transform>();
        circleTransform.Rotate (new Vector3 (0, 0, 225));
        Instantiate (flash, myTransform.position, Quaternion.identity);
    }

    private void GetKnocked() {
        // Points from the player to the boss, flattened to the xy plane; if they share a position,
        // Normalize gives zero and there is no push.
        knockbackDirection = myTransform.position - myPlayerTransform.position;
        knockbackDirection.z = 0f;
        knockbackDirection.Normalize();
        knockbackSpot = knockbackDurationTaken;
    }

    /// <summary>
    /// Replaces the ending value 2 set when the fight began and sets the player's animator
    /// "leveling" bool.
    /// </summary>
    public void Onwards() {
        DataSaver.ending = 4;
        myPlayer.GetComponent<Animator>().SetBool("leveling", true);
    }
}
