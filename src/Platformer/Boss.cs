/*
 * Drives a patrolling boss each frame: it walks along the ground, turns around at ledges and
 * walls, and swings its weapon whenever the weapon allows it. The animator's "Speed" float serves
 * as shared state. The PlayIdle and PlayShot coroutines set it to 0 while they run and back to 1
 * at the end, and Update only moves or starts a coroutine while it is above zero. Touching the
 * player kills the player, and OnKilled ends the level through Level.OnExitReached.
 */
using System.Collections;
using UnityEngine;

namespace Platformer
{
    public class Boss : MonoBehaviour
    {
        private bool isFacingRight;  // The direction the enemy is facing
        private Animator anim;      // Reference to the animator component
        private bool isGrounded;  // Whether or not the player is grounded
        const float MaxWaitTime = 10;


        /// <summary>
        /// Both probes are tested against whatIsGround with circles of groundRadius: no ground
        /// under groundCheck, or ground at wallCheck, makes the boss stop and turn around.
        /// </summary>
        public Transform groundCheck;
        public Transform wallCheck;

        public LayerMask whatIsGround;  // A mask determining what is ground to the character
        public LayerMask whatIsPlayer;

        protected double shootedLastTime;

        private bool isDoSword;
        protected bool isDoSwordStarted;
        private WeaponScript weapon;

        private float waitTimeStart;
        private float waitTime;

        /// <summary>
        /// The magnitude of the horizontal velocity; SetSpeedDirection supplies the sign, so facing
        /// left with 0.8 gives a velocity x of -0.8.
        /// </summary>
        public float maxSpeed = 0.8f;
        private float groundRadius = 0.1f;
        private bool isAlive = true;

        public bool IsAlive
        {
            get { return this.isAlive; }
            set { this.isAlive = value; }
        }

        private double shootDelaySeconds = 1.5;

        /// <summary>
        /// Only gates movement: the patrol sets velocity while this stays above zero, and nothing
        /// in this class changes it.
        /// </summary>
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


            // While the player is dead, the boss's HealthScript hp is set back to 3 on every
            // frame.
            if (!this.Level.Player.IsAlive) 
            {
                HealthScript hs = GetComponentInParent<HealthScript>();
                hs.hp = 3;
            }

            // The contact radius grows from 0.4 to 1.1 while the player is in sword mode. Any
            // whatIsPlayer collider inside it kills the player either way.
            float r = this.Level.Player.IsDoSword == true ? 1.1f : 0.4f;
            if (Physics2D.OverlapCircle(this.transform.position, r, whatIsPlayer))
            {
                this.Level.Player.IsAlive = false;
            }

                if (this.isAlive)
            {
                // Above zero means no PlayIdle or PlayShot is in progress, so this guard stops a
                // second coroutine from stacking on a running one.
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
                    
                    // Speed is checked again because PlayIdle, if it was just started above, has
                    // already run to its first yield and set Speed to 0. That keeps a shot from
                    // starting in the same frame as a turn.
                    if (weapon != null && weapon.CanAttack && anim.GetFloat("Speed") > 0)
                    {
                        StartCoroutine(PlayShot());
                    }
                }
            }
        }

        /// <summary>
        /// Halts horizontal motion while keeping vertical velocity, attacks after a 0.1 s wind-up
        /// in the current facing, then recovers for 0.3 s. The patrol pauses for 0.4 s in total.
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
        /// Stands still for 2 seconds, flips, and then restores Speed so that Update resumes
        /// walking the other way.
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
        /// Returns 1 when facing right and -1 otherwise. Because isFacingRight starts false, the
        /// boss first walks left.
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
            // Negating the x scale mirrors the sprite, so it stays in step with the flag that sets
            // the walking sign.
            theScale.x *= -1;
            this.transform.localScale = theScale;
        }

        /// <summary>
        /// Clearing isAlive makes Update return at once from then on. The level is then told that
        /// its exit was reached.
        /// </summary>
        public void OnKilled()
        {
            this.isAlive = false;
            this.anim.SetBool("IsAlive", false);

            this.Level.OnExitReached();
        }

        public void OnDamaged()
        {
            StartCoroutine(PlayDamaged());
        }

        /// <summary>
        /// Turns the boss toward the player's character if it faces away, then holds the IsDamaged
        /// animation for 2 seconds. Movement is not stopped here.
        /// </summary>
        public IEnumerator PlayDamaged()
        {
            if (this.transform.position.x > this.Level.Player.Character.transform.position.x && this.isFacingRight)
            {
                this.Flip();
            }
            else 
            {
                if (this.transform.position.x < this.Level.Player.Character.transform.position.x && !this.isFacingRight)
                {
                    this.Flip();
                }
            }

            anim.SetBool("IsDamaged", true);

            yield return new WaitForSeconds(2);
            anim.SetBool("IsDamaged", false);
        }
    }

}
