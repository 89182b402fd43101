/*
 * Draws the on-screen touch controls and exposes their screen rectangles. Start fixes anchor
 * points from the screen size and loads the textures. Each rectangle is computed on read from an
 * anchor and its texture's size, so the rectangles can only be read after Start. OnGUI draws the
 * buttons and calls the Was*Touched methods, which hand this component to TouchHelper.
 */
using UnityEngine;
using System;

namespace Platformer
{
	public class MovementControl : MonoBehaviour 
	{
		private Texture2D textureMoveLeft;
		private Texture2D textureMoveRight;
		private Texture2D textureJump;
		private Texture2D textureShoot;
		private Texture2D textureSit;
		private Texture2D textureSword;
		
		/// <summary>
		/// When true, the left, right and sit buttons are neither drawn nor checked; jump, shoot
		/// and sword stay.
		/// </summary>
		public bool HideMoveButtons {get; set;}
		
		public event EventHandler OnLeft;
		public event EventHandler OnRight;
		public event EventHandler OnJump;
		public event EventHandler OnSit;
		public event EventHandler OnSword;
		public event EventHandler OnFireball;
		
		
		private Vector2 moveButtonsPosition;
		private Vector2 jumpButtonsPosition;
		private Vector2 shootButtonsPosition;
		private Vector2 swordButtonsPosition;
		
		// Use this for initialization
		void Start () 
		{
			// Anchors are measured from the bottom and right edges. At 800×480 the move anchor is
			// (150, 400), jump (630, 400), shoot (560, 320) and sword (700, 320).
			moveButtonsPosition = new Vector2(150f, Screen.height - 80);
			jumpButtonsPosition = new Vector2(Screen.width - 170, Screen.height - 80);
			shootButtonsPosition = new Vector2(Screen.width - 240, Screen.height - 160);
			swordButtonsPosition = new Vector2(Screen.width - 100, Screen.height - 160);
			

			LoadContent();
		}
		
		private void LoadContent()
		{
			textureMoveLeft = Resources.Load("Content/Control/MoveLeft") as Texture2D;
			textureMoveRight = Resources.Load("Content/Control/MoveRight") as Texture2D;
			textureJump = Resources.Load("Content/Control/Jump") as Texture2D;
			textureShoot = Resources.Load("Content/Control/Shoot") as Texture2D;
			textureSit = Resources.Load("Content/Control/Sit") as Texture2D;
			textureSword = Resources.Load("Content/Control/Sword") as Texture2D;
		}
		
		public Rect MoveLeftBoundingRect { 
			get {
					// Left sits 130 px left of the move anchor, at x 20 on any screen width.
					return new Rect(moveButtonsPosition.x - 130, moveButtonsPosition.y, textureMoveLeft.width, textureMoveLeft.height);
			} 
		}

		public Rect MoveRightBoundingRect { 
			get {
					// Right sits 10 px left of the anchor, at x 140, so the two move buttons
					// overlap when their textures are wider than 120 px.
					return new Rect(moveButtonsPosition.x - 10, moveButtonsPosition.y, textureMoveRight.width, textureMoveRight.height);
			} 
		}

		public Rect MoveSitBoundingRect { 
			get {
					// Sit shares the left button's x and sits 95 px above it, at y = height - 175.
					return new Rect(moveButtonsPosition.x - 130, moveButtonsPosition.y - 95, textureSit.width, textureSit.height);
			} 
		}

		public Rect MoveJumpBoundingRect { 
			get {
					return new Rect(jumpButtonsPosition.x, jumpButtonsPosition.y, textureJump.width, textureJump.height);
			} 
		}

		public Rect MoveShootBoundingRect { 
			get {
					return new Rect(shootButtonsPosition.x, shootButtonsPosition.y, textureShoot.width, textureShoot.height);
			} 
		}

		public Rect MoveSwordBoundingRect { 
			get {
					return new Rect(swordButtonsPosition.x, swordButtonsPosition.y, textureSword.width, textureSword.height);
			} 
		}

		void OnGUI () 
		{
		    if (!HideMoveButtons)
		    {
				GUI.DrawTexture(MoveLeftBoundingRect, textureMoveLeft);
			}

		    if (!HideMoveButtons)
		    {
				GUI.DrawTexture(MoveRightBoundingRect, textureMoveRight);
			}

		    if (!HideMoveButtons)
		    {
                GUI.DrawTexture(MoveSitBoundingRect, textureSit);
                // The returned boolean is discarded here; the same holds for the jump, shoot and
                // sword checks below.
                WasSitTouched();
			}

		    
		        GUI.DrawTexture(MoveJumpBoundingRect, textureJump);
                WasJumpTouched();
                GUI.DrawTexture(MoveShootBoundingRect, textureShoot);
                WasShootTouched();
		    
            GUI.DrawTexture(MoveSwordBoundingRect, textureSword);
            WasSwordTouched();
		}

        public bool WasSwordTouched()
        {
            // Each Was*Touched method hands this instance to TouchHelper and returns its answer
            // unchanged.
            return Assets.XNA.PlatformerLib.TouchHelper.IsDoSword(this);
        }
        
        public bool WasShootTouched()
        {
            return Assets.XNA.PlatformerLib.TouchHelper.IsDoShoot(this);
        }

        public bool WasJumpTouched()
        {
            return Assets.XNA.PlatformerLib.TouchHelper.IsDoJump(this);
        }

        public bool WasSitTouched()
        {
            return Assets.XNA.PlatformerLib.TouchHelper.IsDoSit(this);
        }

        public bool WasGoRightTouched()
        {
            return Assets.XNA.PlatformerLib.TouchHelper.IsGoRightTouched(this);
        }
        
        public bool WasGoLeftTouched()
        {
            return Assets.XNA.PlatformerLib.TouchHelper.IsGoLeftTouched(this);
        }
	}
}
