/*
 * Reports whether one of six on-screen control rectangles of a MovementControl is currently
 * pressed. Each public query passes its TouchCase to CheckButtonPushed, which picks the matching
 * rectangle. It then tests every active touch against that rectangle and, after the touches, the
 * held left mouse button. Positions are flipped vertically before the test, because input y is
 * measured from the bottom of the screen while the rectangles are tested with y measured from the
 * top.
 */
using Platformer;
using PlatformerLib;
using System;
using System.Linq;
using UnityEngine;

namespace Assets.XNA.PlatformerLib
{
    public static class TouchHelper
    {
        public static bool IsGoLeftTouched(MovementControl movementControl)
        {
            return CheckButtonPushed(movementControl, TouchCase.IsGoLeftTouched);
        }

        public static bool IsGoRightTouched(MovementControl movementControl)
        {
            return CheckButtonPushed(movementControl, TouchCase.IsGoRightTouched);
        }

        public static bool IsDoJump(MovementControl movementControl)
        {
            return CheckButtonPushed(movementControl, TouchCase.IsDoJump);
        }

        public static bool IsDoShoot(MovementControl movementControl)
        {
            return CheckButtonPushed(movementControl, TouchCase.IsDoShoot);
        }

        public static bool IsDoSit(MovementControl movementControl)
        {
            return CheckButtonPushed(movementControl, TouchCase.IsDoSit);
        }

        public static bool IsDoSword(MovementControl movementControl)
        {
            return CheckButtonPushed(movementControl, TouchCase.IsDoSword);
        }

        /// <summary>
        /// Returns true as soon as any one pointer lies inside the rectangle, so two fingers on
        /// different buttons each make their own query true in the same frame.
        /// </summary>
        static bool CheckButtonPushed(MovementControl movementControl, TouchCase touchCase)
        {
            Rect checkButton;
            switch (touchCase) {
                case TouchCase.IsDoJump:
                    checkButton = movementControl.MoveJumpBoundingRect;
                    break;

                case TouchCase.IsDoShoot:
                    checkButton = movementControl.MoveShootBoundingRect;
                    break;

                case TouchCase.IsGoLeftTouched:
                    checkButton = movementControl.MoveLeftBoundingRect;
                    break;

                case TouchCase.IsGoRightTouched:
                    checkButton = movementControl.MoveRightBoundingRect;
                    break;

                case TouchCase.IsDoSit:
                    checkButton = movementControl.MoveSitBoundingRect;
                    break;

                case TouchCase.IsDoSword:
                    checkButton = movementControl.MoveSwordBoundingRect;
                    break;

                // A TouchCase with no mapped rectangle counts as not pressed, and no input is read
                // for it.
                default:
                    return false;
            }


            int touchCount = Input.touchCount;
            for (int i = 0; i < touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                // Touches that ended or were canceled this frame are skipped, so lifting a finger
                // releases the button at once; Began, Moved and Stationary touches all count as
                // held.
                if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
                {
                    // Example: with Screen.height 800, a touch at y 100 from the bottom becomes y
                    // 700, matching the rectangle's top-origin coordinates.
                    var position = new Vector2(touch.position.x, Screen.height - touch.position.y);
                    if (checkButton.Contains(position))
                    {
                        return true;
                    }
                }
            }

            // A held mouse button 0 is checked with the same flip, so the buttons also respond to
            // a mouse.
            if (Input.GetMouseButton(0))
            {
                var position = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
                if (checkButton.Contains(position))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
