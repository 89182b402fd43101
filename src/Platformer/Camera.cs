/*
 * Makes the camera follow the player in LateUpdate, which runs after the player has moved this
 * frame. Around the player's position it adds a horizontal lead toward the facing direction and a
 * downward slide while the player sits. The result is clamped to bounds that come from the level
 * type and the Limits rectangle. Limits and Level must therefore be set before the first
 * LateUpdate. The Position property is a separate setter that clamps only x and writes the
 * transform directly.
 */
using UnityEngine;

namespace Platformer
{
    public class Camera : MonoBehaviour
    {
        #region Properties

        private Rect? _limits;

        public int LeftLimit;
        public int RightLimit;

        #endregion

        #region Fields
        private float minX;
        private float maxX;
        private float minY;
        private float maxY;
        private FaceDirection currentDirection;

        /// <summary>
        /// Horizontal lead, grown toward needShift by ShiftHorisontal and negated on each change of
        /// facing.
        /// </summary>
        private float currentShift = 0.4f;
        /// <summary>
        /// Downward offset applied while the player sits, grown toward needSlide and shrunk back
        /// once the player stands.
        /// </summary>
        private float currentSlide = 0;
        private float time = -1;
        private float needShift = 1f;
        private float needSlide = 1.2f;
        private Vector2 _position;

        private float mapX = 100f;
        private float mapY = 100f;
      
        #endregion

        #region Properties

        public Level Level { get; set; }
        public Rect? Limits
        {
            get
            {
                return _limits;
            }

            set
            {
                if (value.HasValue)
                {
                    _limits = new Rect() { x = value.Value.x, y = value.Value.y, width = value.Value.width, height = value.Value.height };
                }
                else
                {
                    _limits = null;
                }
            }
        }

        #endregion

        #region Methods

        void Start()
        {
  
        }

        private void Calculations()
        {
            float orthographicSize = UnityEngine.Camera.main.GetComponent<UnityEngine.Camera>().orthographicSize;
            float viewportWidth = orthographicSize * Screen.width / Screen.height;


            if (Level.LevelType == Platformer.LevelType.Normal || Level.LevelType == Platformer.LevelType.Run)
            {
                minX = 3.81f;
                maxX = Limits.Value.width - 5.1f;
                minY = -1.5f;
                // minY is the top bound and maxY the lower one, negative because the level extends
                // downward; for example, Limits height 20 gives maxY -17.2.
                maxY = -(Limits.Value.height - 2.8f);
            }
            else if (Level.LevelType == Platformer.LevelType.Climb || Level.LevelType == Platformer.LevelType.Boss)
            {
                minX = 3.81f;
                maxX = Limits.Value.width - 5.1f;
                minY = -2.25f;
                maxY = -(Limits.Value.height - 2.8f);
            }
        }

        void ShiftHorisontal(FaceDirection direction)
        {
            if (currentDirection != direction)
            {
                // After a turn the lead restarts from its negated value and climbs again by 0.06
                // per frame; from -1 it takes 34 frames to reach 1.
                currentShift *= -1;
                currentDirection = direction;
            }
            if (currentShift < needShift)
            {
                currentShift += 0.06f;
            }

        }

        void LateUpdate()
        {
            Calculations();
            Vector3 currentPosition = new Vector3(Level.Player.Character.transform.position.x,
                Level.Player.Character.transform.position.y,
                transform.position.z);

            FaceDirection currentFaceDirection;
            if (Level.Player.MoveVelocity > 0)
            {
                currentFaceDirection = FaceDirection.Right;
            }
            else if (Level.Player.MoveVelocity < 0)
            {
                currentFaceDirection = FaceDirection.Left;
            }
            else
            {
                // With no horizontal velocity the last facing is kept, so the lead stays on the
                // same side while the player stands still.
                currentFaceDirection = currentDirection;
            }
            ShiftHorisontal(currentFaceDirection);
            currentPosition.x += currentShift * (float)(currentFaceDirection);

            if (Level.Player.IsSiting)
            {
                // The slide starts at 0.02 and then grows by 0.04 per frame until it reaches
                // needSlide or just passes it.
                if (currentSlide == 0)
                {
                    currentSlide = 0.02f;
                }
                else if (currentSlide < needSlide)
                {
                    currentSlide += 0.04f;
                }
            }
            else
            {
                if (currentSlide > 0)
                {
                    currentSlide -= 0.04f;
                }
            }
            currentPosition.y -= currentSlide;

            // Clamping comes last, so neither the lead nor the slide can push the view past the
            // level edges; the y tests are reversed because minY is the upper bound.
            if (currentPosition.x < minX)
            {
                currentPosition.x = minX;
            }

            if (currentPosition.x > maxX)
            {
                currentPosition.x = maxX;
            }
            if (currentPosition.y > minY)
            {
                currentPosition.y = minY;
            }
            if (currentPosition.y < maxY)
            {
                currentPosition.y = maxY;
            }
            transform.position = currentPosition;

        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Only x is clamped, to Limits.x through Limits.x plus width, and there is no clamping
        /// without Limits; the next LateUpdate overwrites whatever this setter wrote to the
        /// transform.
        /// </summary>
        public Vector2 Position
        {
            get
            {
                return _position;
            }

            set
            {
                _position = value;
                if (Limits.HasValue)
                {
                    // Set horizontal position within left and right bounds
                    _position.x = Mathf.Clamp(_position.x, Limits.Value.x, Limits.Value.x + Limits.Value.width);
                }
                // Update Unity transform
                transform.position = new Vector3(Position.x, Position.y, transform.position.z);
            }
        }
        #endregion
    }
}
