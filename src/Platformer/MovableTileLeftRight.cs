/*
 * Moves a platform back and forth between two endpoints around its start position. It flips a
 * direction sign at each end and hands that sign to the object's MoveScript, which applies the
 * velocity. Left-right platforms also push a grounded player along on contact.
 */
using UnityEngine;

namespace Platformer
{
	/// <summary>
	/// Values are the sign of the move and are cast to int in Start; Right and Up are +1, Left and
	/// Down are -1.
	/// </summary>
	public enum MoveDirection
	{
		Left = -1,
		Right = 1
	};

	public enum UpDirection
	{
		Up = 1,
		Down = -1
	}

	public enum MoveType
	{
		LeftRight,
		UpDown
	};

	public class MovableTileLeftRight : MonoBehaviour
	{
		/// <summary>
		/// Current sign of travel, +1 or -1; Update flips it at the endpoints and copies it into
		/// MoveScript.direction.
		/// </summary>
		int moveDirection = 1;

		public MoveDirection startHorisontalMoveDirection;
		public UpDirection startVerticalMoveDirection;

		public MoveType moveType = MoveType.LeftRight;

		private Vector2 position;
		private Vector2 origin;

        Vector3 positionLeft = Vector2.zero;
        Vector3 positionRight = Vector2.zero;
        Vector3 positionUp = Vector2.zero;
        Vector3 positionDown = Vector2.zero;

		public Level Level { get; set; }

		/// <summary>
		/// Endpoints are two cell widths (1.4) to either side, or two cell heights (1.12) above and
		/// below, of the start position, computed only while still zero.
		/// </summary>
		public void Start()
		{
			if (moveType == MoveType.LeftRight)
            {

                if (positionLeft == Vector3.zero)
                {
                    positionLeft = transform.position - new Vector3(1.4f, 0);
                }
                if (positionRight == Vector3.zero)
                {
                    positionRight = transform.position + new Vector3(1.4f, 0);
                }
                moveDirection = (int) startHorisontalMoveDirection;
			}
			else if (moveType == MoveType.UpDown)
			{
				if (positionDown == Vector3.zero)
                {
                    positionDown = transform.position - new Vector3(0, 1.12f);
                }
				if (positionUp == Vector3.zero)
                {
                    positionUp = transform.position + new Vector3(0, 1.12f);
                }

				moveDirection = (int)startVerticalMoveDirection;
			}
		}

		public void Update()
		{
			
			var moveScript = GetComponent<MoveScript>();

           

            if (moveScript != null)
			{
				if (moveType == MoveType.LeftRight)
				{ 
                    // Both checks run in sequence, so after a flip at the right end the -1 branch
                    // also runs, but its left test fails there and the new sign stands.
                    if (moveDirection == 1)
					{
                        if (transform.position.x > positionRight.x)
						{
							moveDirection = -1;
						}
					}
					if (moveDirection == -1)
					{
                        if (transform.position.x < positionLeft.x)
						{
							moveDirection = 1;
						}
					}

                    moveScript.direction = new Vector2(moveDirection, 0);
                }
				else if (moveType == MoveType.UpDown)
				{
					if (moveDirection == 1)
					{
                        if (transform.position.y > positionUp.y)
						{
							moveDirection = -1;
						}
					}
					if (moveDirection == -1)
					{
                        // The lower turn point is raised by one cell height: a platform starting
                        // at y = -2.24 travels between -2.8 and -1.12.
                        if(transform.position.y < positionDown.y + 0.56f)
						{
							moveDirection = 1;
						}
					}

					moveScript.direction = new Vector2(0, moveDirection);
				}
			}
		}

		public Transform groundCheck;
		public LayerMask whatIsCharacter;
		private float groundRadius = 0.1f;

		/// <summary>
		/// Reads through Level and throws while Level is null; OnTriggerEnter2D tests Level first.
		/// </summary>
		public Transform Player { get { return Level.Player.Character.transform; } }
		 /// <summary>
		 /// Adds the platform's horizontal velocity to the player when the player touches the
		 /// platform while grounded, so the rider is carried along. Only left-right platforms do this.
		 /// </summary>
		 void OnTriggerEnter2D(Collider2D otherCollider)
		{
			if (Level != null && Level.Player.IsGrounded && otherCollider.transform == Player)
			{
				var moveScript = GetComponent<MoveScript>();
					if (moveScript != null && moveType == MoveType.LeftRight)
					{		
					// Adds speed.x times the current sign once per entry; with speed 10 moving
					// left, the player gains -10 in x velocity.
					Vector2 s = new Vector2((moveScript.speed.x*moveDirection), 0);
						Player.GetComponent<Rigidbody2D>().velocity += s;
					}
			}


		}
	}
}
