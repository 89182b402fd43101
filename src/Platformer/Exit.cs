/*
 * Calls the level's OnExitReached in every frame in which a character on the whatIsCharacter
 * layers is within 1.3 units of the exit, so it can fire repeatedly while the player stays there.
 */
using UnityEngine;

namespace Platformer
{
    public class Exit : MonoBehaviour
    {
        #region Fields

        public LayerMask whatIsCharacter;
        private float groundRadius = 1.3F;

        #endregion

        #region Properties

        public Level Level { get; set; }
        public void Start()
        {
        }
        #endregion

        #region Methods

        // Update is called once per frame
        void Update()
        {
            if (Physics2D.OverlapCircle(transform.position, groundRadius, whatIsCharacter))
            {
                this.Level.OnExitReached();
            }
        }
        #endregion
    }
}
