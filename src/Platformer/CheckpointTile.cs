/*
 * Makes this tile the level's respawn point when a character on the whatIsCharacter layers comes
 * within 0.3 units, and switches on the tile's particle emission.
 */
using UnityEngine;

namespace Platformer
{
    public class CheckpointTile : MonoBehaviour
    {
        #region Fields

        public LayerMask whatIsCharacter;
        private float groundRadius = 0.3F;

        #endregion

        #region Properties

        public Level Level { get; set; }

        #endregion

        #region Methods


        // Update is called once per frame
        void Update()
        {
            // The check runs every frame, so Collect repeats while the character stays in range,
            // rewriting the same checkpoint position.
            if (Physics2D.OverlapCircle(transform.position, groundRadius, whatIsCharacter))
            {
                Collect();
            }
        }

        void Collect()
        {
            ParticleSystem ps = (ParticleSystem)gameObject.GetComponent("ParticleSystem");
            ps.enableEmission = true;

            this.Level.CheckPointPosition = transform.position;
        }

        #endregion
    }
}
