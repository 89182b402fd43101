/*
 * Runs a patrolling enemy that walks along the ground, turns at ledges and walls, and attacks
 * whenever its weapon allows. The animator's "Speed" float is shared state. PlayIdle and PlayShot
 * zero it while they run and restore it to 1, and Update acts only while it is positive. Contact
 * with the player is resolved both ways: the player dies unless in sword mode, in which case the
 * enemy dies. OnKilled then spawns a blood effect and changes the enemy's layer.
 */
using System.Collections;
using UnityEngine;

namespace Platformer
{
    public class Enemy : MonoBehaviour
    {
        private bool isFacingRight;  // The direction the enemy is facing
        private Animator anim;      // Reference to the animator component
        private bool isGrounded;  // Whether or not the player is grounded


        /// <summary>
        /// Ground and wall probes: losing ground under groundCheck, or meeting ground at wallCheck,
        /// starts a stop-and-turn.
        /// </summary>
        public Transform groundCheck;
        public Transform wallCheck;

        public LayerMask whatIsGround;  // A mask determining what is ground to the character
        public LayerMask whatIsPlayer;

        public GameObject BloodPrefab;

        protected double shootedLastTime;

        private bool isDoSword;
        protected bool isDoSwordStarted;
        private WeaponScript weapon;

        private float waitTimeStart;
        private float waitTime;

        const float MaxWaitTime = 10;
        /// <summary>
        /// Magnitude of the walking velocity; the sign comes from SetSpeedDirection, for example
        /// -0.8 when facing left.
        /// </summary>
        public float maxSpeed = 0.8f;
        private float groundRadius = 0.1f;
        private bool isAlive = true;

        public bool IsAlive
        {
            get { return this.isAlive; }
            set { this.isAlive = value; }
        }

        private double shootDelaySeconds = 2.5;

        private float speed = 1.0f;

        public Level Level
        {
            get;
            set;
        }

        public bool IsDoSword
        {
            get { return this.isDoSword; }
            set { this.isDoSword = value; }
        }

        private void Awake()
        {
            this.weapon = GetComponent<WeaponScript>();
        }

        void Start()
        {
            anim = GetComponent<Animator>();
            anim.SetFloat("Speed", 1.0f);
        }

        void Update()
        {
            if (!this.IsAlive)
            {
                return;
            }

            // The circle reaches 1.1 around the enemy while the player's sword is active and 0.4
            // otherwise, so a swinging player hits from farther away.
            float r = this.Level.Player.IsDoSword == true ? 1.1f : 0.4f;
            if (Physics2D.OverlapCircle(this.transform.position, r, whatIsPlayer))
            {
                if (!this.Level.Player.IsDoSword)
                {
                    this.Level.Player.IsAlive = false;
                }
                else
                {
                    this.OnKilled();
                }
            }

            // Checked again because OnKilled just above may have cleared isAlive on this same
            // frame, which stops a dead enemy from moving or attacking.
            if (this.isAlive)
            {
                // A positive Speed means no idle or shot coroutine is running, which prevents
                // overlapping coroutines.
                if (anim.GetFloat("Speed") > 0)
                {
                    if (!Physics2D.OverlapCircle(this.groundCheck.position, groundRadius, whatIsGround)
                        || Physics2D.OverlapCircle(this.wallCheck.position, groundRadius, whatIsGround))
                    {
                        StartCoroutine(PlayIdle());
                    }
                    else if (speed > 0)
                    {
                        GetComponent<Rigidbody2D>().velocity = new Vector2(this.SetSpeedDirection() * maxSpeed, GetComponent<Rigidbody2D>().velocity.y);
                    }
                    
                    // Speed is re-read because a PlayIdle started just above has already set it to
                    // 0. So a turn and a shot never begin on the same frame.
                    if (weapon != null && weapon.CanAttack && anim.GetFloat("Speed") > 0)
                    {
                        StartCoroutine(PlayShot());
                    }
                }
            }
        }

        /// <summary>
        /// Freezes horizontal velocity, attacks after 0.1 s in the facing direction, and restores
        /// walking 0.3 s later.
        /// </summary>
        public IEnumerator PlayShot()
        {
            anim.SetFloat("Speed", 0);
            anim.SetBool("DoSword", true);

            GetComponent<Rigidbody2D>().velocity = new Vector2(0, GetComponent<Rigidbody2D>().velocity.y);

            yield return new WaitForSeconds(0.1f);

            this.weapon.Attack(true, isFacingRight, false);

            yield return new WaitForSeconds(0.3f);

            anim.SetBool("DoSword", false);
            anim.SetFloat("Speed", 1);
        }

        /// <summary>
        /// Pauses for 2 seconds, flips, and then lets Update walk the enemy the opposite way.
        /// </summary>
        public IEnumerator PlayIdle()
        {
            anim.SetFloat("Speed", 0);
            GetComponent<Rigidbody2D>().velocity = new Vector2(0, GetComponent<Rigidbody2D>().velocity.y);

            yield return new WaitForSeconds(2);
            this.Flip();
            
            anim.SetFloat("Speed", 1);
        }

        /// <summary>
        /// Gives 1 when facing right and -1 otherwise. With isFacingRight starting false, the first
        /// steps go left.
        /// </summary>
        private float SetSpeedDirection()
        {
            float speed = 0.0f;

            if (isFacingRight == true) { speed = 1; }
            if (isFacingRight == false) { speed = -1; }

            return speed;
        }

        private void Flip()
        {
            // Switch the way the player is labelled as facing.
            this.isFacingRight = !this.isFacingRight;

            // Multiply the player's x local scale by -1.
            Vector3 theScale = this.transform.localScale;
            // Mirroring the x scale keeps the sprite's facing in step with isFacingRight.
            theScale.x *= -1;
            this.transform.localScale = theScale;
        }

        public void OnKilled()
        {
            string prefabPath = string.Format("Content/Sprites/Blood");

            // The effect is loaded from Resources by path and placed at the enemy's position.
            GameObject blood = Instantiate(Resources.Load(prefabPath, typeof(GameObject))) as GameObject;
            blood.transform.position = this.transform.position;

            CharacterControllerScript characterController = this.Level.Player.Character.GetComponent<CharacterControllerScript>();
                        
            // When the player's character faces left, the blood's rotation quaternion has its y
            // component negated and its x component scaled by -0.1 before being written back.
            if (!characterController.IsFacingRight)
            {
                Quaternion rotation = blood.transform.rotation;
                rotation.y *= -1;
                rotation.x *= -0.1f;
                blood.transform.rotation = rotation;
            }
            
            // Once isAlive is false, Update returns at the top on every later frame.
            this.isAlive = false;
            this.anim.SetBool("IsAlive", false);
        
            this.gameObject.layer = 19;
        }
    }

}
