/*
 * Holds the player's changing state, such as fireballs, movement flags, velocity and the character
 * GameObject, and plays a death sound when IsAlive turns false.
 */
using UnityEngine;

namespace Platformer
{
	public class Player : ScriptableObject 
	{
		public int FireBallsCount { get; set; }
		public bool HasSuperFireball { get; set; }

		public bool LetsRun { get; set; }
		
		private bool _isAlive = true;
		public bool IsAlive
		{
			get { return _isAlive; }
	 		set 
			{ 
				// Only a change from true to false plays the sound; setting false again, or true,
				// is silent.
				if (_isAlive && value == false)
				{
					Assets.XNA.PlatformerLib.MusicHelper.PlayPlayerKilled();
				}

				_isAlive = value; 
			} 
		}
		
		public float MoveVelocity;
		
		public Player () 
		{
			IsAlive = true;
		}

		public bool IsGrounded { get; set; }
		public bool IsSiting;
		public bool IsDoSword { get; set; }
		public GameObject Character { get; set; }
	}
}
