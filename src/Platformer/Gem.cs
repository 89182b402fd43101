/*
 * A collectible that bobs 0.2 units up and down around its start point. When a character on the
 * whatIsCharacter layers comes within 0.3 units, it applies its reward to the level and destroys
 * itself. GemType selects the reward: points, two fireballs, or the super fireball. The movement
 * itself comes from a MoveScript on the same object, whose direction this script flips at the
 * bounds.
 */
using UnityEngine;

namespace Platformer
{
    public class Gem : MonoBehaviour
    {
        #region Fields

        public LayerMask whatIsCharacter;
        private float groundRadius = 0.3F;
        public static readonly int PointValue = 30;

        public GemType GemType;

        protected Vector3 basePosition;
        #endregion

        #region Properties

        public Level Level { get; set; }

        #endregion

        private Vector3 positionUp = Vector2.zero;
        private Vector3 positionDown = Vector2.zero;

        private int moveDirection = 1;
        #region Methods

        public void Start()
        {
            // A zero vector marks a bound that has not been set, so Start derives both bounds from
            // the spawn position.
            if (positionDown == Vector3.zero)
            {
                positionDown =  transform.position- new Vector3(0, 0.2f);
            }
            if (positionUp == Vector3.zero)
            {
                positionUp = transform.position + new Vector3(0, 0.2f);
            }
        }

        void Update()
        {
            
            if (Physics2D.OverlapCircle(transform.position, groundRadius, whatIsCharacter))
            {
                Collect();
                // Collect runs before Destroy so the reward is applied; Destroy takes effect at
                // the end of the frame, so the rest of Update still runs.
                Destroy(this.gameObject);
            }
            MoveScript move = transform.GetComponent<MoveScript>();
            // The direction flips only once the gem has moved past a bound, not on reaching it.
            if (moveDirection == 1)
            {
                if (transform.position.y > positionUp.y)
                {
                    moveDirection = -1;
                }
            } 
            if (moveDirection == -1)
            {
                if (transform.position.y < positionDown.y) {
                    moveDirection = 1;
               }   
            }

            move.direction = new Vector2(0, moveDirection);
            
        }

        void Collect()
        {
            if (GemType == GemType.Simple)
            {
                // For example, a Simple gem adds PointValue, 30, to the level score.
                this.Level.Score += Gem.PointValue;
            }
            else if (GemType == GemType.Weapon)
            {
                Level.Player.FireBallsCount += 2;
            }else if (GemType == GemType.SuperFireball)
            {
                Level.Player.HasSuperFireball = true;
            }
        }

        #endregion
    }
}
