/*
 * Drives the player character on each physics step. It reads arrow keys or the touch
 * MovementControl and probes circles at groundCheck against the ground, platform, spike and
 * spike-tile layers. From that it sets Rigidbody2D velocity, jump force, facing and Animator
 * parameters, and copies the results into Level.Player. Update counts down the jump cooldown and
 * starts fireball shots, and LateUpdate damps tiny vertical jitter. Level and MovementControl must
 * be assigned before the first FixedUpdate. Shots, sword swings and the exit sequence run as
 * coroutines that set Animator flags and clear them later.
 */
using UnityEngine;
using System.Collections;

public class CharacterControllerScript : MonoBehaviour {

	bool isFacingRight;
	private float move;
	/// <summary>
	/// Seconds until another jump is allowed; each jump sets it to jumpRate and Update counts it
	/// down by frame time.
	/// </summary>
	private float jumpCooldown;

	Animator anim;
	bool isGrounded = false;

	public Transform groundCheck;
	float groundRadius = 0.3f;
	public LayerMask whatIsGround;
	public LayerMask whatIsPlatform;
	public LayerMask whatIsSpike;
	public LayerMask whatIsSpikeTile;
	/// <summary>
	/// Much smaller than groundRadius, so a spike kills only when it is almost under the
	/// groundCheck point, while ground is found within 0.3.
	/// </summary>
	float groundRadiusForSpike = 0.07f;
	public int JumpForce = 1100;
	float jumpRate = 0.7f;

	private int GemCollected;
	public Transform wallCheck;
	public float maxSpeed = 0.01f;
	float maxCharacterSpeed = 0.8f;
	/// <summary>
	/// Y position from the previous LateUpdate, used to detect tiny vertical drift.
	/// </summary>
	float y;

	/// <summary>
	/// gets or sets player state
	/// </summary>
	public bool IsFacingRight
	{
		get { return this.isFacingRight; }
		set { this.isFacingRight = value; }
	}

	/// <summary>
	/// get or sets level info
	/// </summary>
	public Platformer.Level Level
	{
		get;
		set;
	}

	/// <summary>
	/// get or sets movement control object
	/// </summary>
	public Platformer.MovementControl MovementControl
	{
		get;
		set;
	}

	void Start ()
	{
		anim = GetComponent<Animator> ();
		y = transform.position.y;
	}

	void FixedUpdate ()
	{
		//Check if reached exit
		if (Level.ReachedExit && !Level.ReadyForNextLevel) 
		{
			StartCoroutine (ExitReached());
			return;
		}

		//Check the nesessary info
		anim.SetBool ("IsAlive", Level.Player.IsAlive);
		if (!Level.Player.IsAlive)
		{
			anim.SetBool ("IsAlive", false);
			anim.SetBool ("Ground", true);
			return;
		}

		Level.Player.IsAlive = !Physics2D.OverlapCircle (groundCheck.position, groundRadiusForSpike, whatIsSpike);
		isGrounded = Physics2D.OverlapCircle (groundCheck.position, groundRadius, whatIsGround) || Physics2D.OverlapCircle (groundCheck.position, groundRadius, whatIsSpikeTile) || Physics2D.OverlapCircle (groundCheck.position, groundRadius, whatIsPlatform);
		Level.Player.IsGrounded = isGrounded;
		anim.SetBool ("Ground", isGrounded); //Получаем признак, что мы на земле


		//Jump
		if (isGrounded && jumpCooldown <= 0)
		if (Input.GetKey (KeyCode.UpArrow) || MovementControl.WasJumpTouched())
		{
			anim.SetBool("Ground", false);
			isGrounded = false;
			GetComponent<Rigidbody2D>().AddForce(new Vector2(0, JumpForce));
			jumpCooldown = jumpRate;
		}

		if(!isGrounded)
		{
			anim.SetFloat("vSpeed", GetComponent<Rigidbody2D>().velocity.y);
		}
		else
		{
			anim.SetFloat("vSpeed", 0);
		}

		//Sit
		bool doSit = isGrounded && (Input.GetKey(KeyCode.DownArrow) || MovementControl.WasSitTouched());
		// IsSiting is stored before walking clears doSit, so only the DoSit animator flag reflects
		// that override.
		Level.Player.IsSiting = doSit;

		//Go to right
		if (Input.GetKey (KeyCode.RightArrow) || MovementControl.WasGoRightTouched() || Level.Player.LetsRun)
		{
			// move rises by 0.1 per physics step while it is below maxCharacterSpeed, so it needs
			// about eight steps to reach 0.8; releasing every direction resets it to 0 at once.
			MovePlayerRight();
			doSit = false;
		}
		//Go to left
		else if (Input.GetKey (KeyCode.LeftArrow) || MovementControl.WasGoLeftTouched())
		{
			MovePlayerLeft();
			doSit = false;
		}
		//No Move
		else
		{
			move = 0;
		}

		anim.SetBool ("DoSit", doSit);

		//Flip the character view
		if (move > 0 && !isFacingRight) {
			Flip ();
		} else if (move < 0 && isFacingRight) {
			Flip ();
		}
		
		Vector2 startPoint = transform.position;
		// The probe box runs from the body centre ahead by 0.6 × move and down 0.46; with move 0.8
		// it reaches 0.48 units ahead. Ground inside that box leaves horizontal velocity as it was
		// and zeroes the Speed animation.
		Vector2 endPoint = new Vector2 (startPoint.x + 0.59999996f * move, startPoint.y - 0.56f + 0.1f);
		
		if(move != 0
		   && !Physics2D.OverlapArea(startPoint, endPoint, whatIsGround))
		{
			// With the default maxSpeed of 0.01, move 0.8 gives 0.008 units per second; vertical
			// velocity is kept so jumps and falls continue.
			GetComponent<Rigidbody2D> ().velocity = new Vector2 (move * maxSpeed, GetComponent<Rigidbody2D> ().velocity.y);
			anim.SetFloat ("Speed", Mathf.Abs (move));
			Level.Player.MoveVelocity = move;
		} 
		else
		{ 
			anim.SetFloat ("Speed", 0);
			Level.Player.MoveVelocity = 0;
		}


		//Sword
		if ((isGrounded && Input.GetKey(KeyCode.RightControl)) || MovementControl.WasSwordTouched())
		{
			Level.Player.IsDoSword = true;

			if(move == 0)
			{
				StartCoroutine(PlayOneShot("DoingSword", true));
			}
			else
			{
				StartCoroutine(PlayOneShot("DoRunningSword", true));
			}
		}

	}

	/// <summary>
	/// Smooth movement because of MaterialPhysic2D problems in Unity
	/// </summary>
	void LateUpdate()
	{
		// Vertical changes under 0.003 since the last frame are snapped back, which also cancels
		// slow drifts of that size.
		if (Mathf.Abs(y - this.transform.position.y) < 0.003)
		{
			transform.position = new Vector2(transform.position.x, y);
		}
		y = this.transform.position.y;
	}

	private void MovePlayerLeft()
	{
		if(move > -1 * maxCharacterSpeed)
			move -= 0.1f;
	}

	private void MovePlayerRight()
	{
		if(move < maxCharacterSpeed)
			move += 0.1f;
	}

	void Update ()
	{
		//Decrease cooldown timer
		if (jumpCooldown > 0)
			jumpCooldown -= Time.deltaTime;

		//Shoot click
		bool doShoot = isGrounded && (Input.GetKeyDown (KeyCode.Z) || MovementControl.WasShootTouched());
		if (doShoot && Level.Player.IsAlive)
		{
			if (Level.Player.FireBallsCount > 0 || Level.Player.HasSuperFireball)
			{
				WeaponScript weapon = GetComponent<WeaponScript>();
				if(weapon != null && weapon.CanAttack)
				{
					// StartCoroutine runs PlayShot up to its first yield at once, so PlayShot
					// captures HasSuperFireball before the next lines clear it.
					StartCoroutine(PlayShot(weapon));
					if (Level.Player.HasSuperFireball)
					{
						Level.Player.HasSuperFireball = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Do Shot
	/// </summary>
	/// <param name="weapon"></param>
	/// <returns></returns>
	public IEnumerator PlayShot(WeaponScript weapon)
	{
		bool superFireball = Level.Player.HasSuperFireball;
		Level.Player.IsDoSword = true;

		if (anim.GetFloat("Speed") > 0)
		{
			anim.SetBool("DoRunningSword", true);
		}
		else
		{
			anim.SetBool("DoingSword", true);
		}

		yield return new WaitForSeconds(0.2f);

		// isFacingRight is read after the 0.2 s wait, so a flip during the wait changes the shot
		// direction.
		weapon.Attack(false, isFacingRight, superFireball);

		anim.SetBool("DoRunningSword", false);
		anim.SetBool("DoingSword", false);
		Level.Player.IsDoSword = false;
	}

	/// <summary>
	/// Character flip
	/// </summary>
	void Flip () 
	{
		isFacingRight = !isFacingRight;
		Vector3 theScale = transform.localScale;
		theScale.x *= -1;
		transform.localScale = theScale;
	}

	/// <summary>
	/// Do play one parameter motion
	/// </summary>
	/// <param name="paramName"></param>
	/// <param name="value"></param>
	/// <returns></returns>
	public IEnumerator PlayOneShot(string paramName, bool value)
	{
		anim.SetBool(paramName, value);
		// Waits one frame so the Animator sees the flag set for one update before it is reset.
		yield return null;
		anim.SetBool(paramName, !value);
		Level.Player.IsDoSword = false;
	}

	/// <summary>
	/// 	Do play level completed
	/// </summary>
	/// <returns></returns>
	public IEnumerator ExitReached()
	{
		anim.SetBool("ExitReached", true);
	
		yield return new WaitForSeconds(1.5f);
		// GameController shows the win screen once this turns true, and FixedUpdate then stops
		// starting this coroutine.
		Level.ReadyForNextLevel = true;
	}

}
