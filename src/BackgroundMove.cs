/*
 * Scrolls the texture offset of this object's material in step with the player's position along
 * one chosen axis, so the background moves as the player does.
 */
using UnityEngine;
using Platformer;

public class BackgroundMove : MonoBehaviour
{
    public float speed;
    public BackgroundMoveDirection MoveDirection = BackgroundMoveDirection.Horisontal;
    public Level Level
    {
        get;
        set;
    }
    void Update()
    {
        if (MoveDirection == BackgroundMoveDirection.Horisontal)
        {
            GetComponent<Renderer>().material.mainTextureOffset = new Vector2(Level.Player.Character.transform.position.x * speed, 0);
        }
        if (MoveDirection == BackgroundMoveDirection.Vertical)
        {
            // Vertical mode uses half the rate; for example, speed 0.1 and player y 10 give offset
            // y 0.5.
            GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, Level.Player.Character.transform.position.y * speed / 2);
        }
    }
}
