/*
 * Tracks hit points for a boss, enemy or player object and reacts to shots entering its trigger. A
 * shot from the opposite side damages this object and is destroyed. When it hits the player while
 * the sword is active, it is turned back instead. At zero hp or below, the kill goes to the Boss
 * or Enemy component, or the level's player is marked dead. Damage that leaves hp above zero
 * notifies only a boss.
 */
using Platformer;
using UnityEngine;

public class HealthScript : MonoBehaviour
{
    public int hp = 1;
    public bool isEnemy = true;
    /// <summary>
    /// isBoss is checked before isEnemy in Damage, so a boss object takes the boss path whatever
    /// isEnemy holds.
    /// </summary>
    public bool isBoss = true;

    public void Damage(int damageCount)
    {
        hp -= damageCount;
        // Every further hit at or below zero re-enters this branch, and the IsAlive checks keep
        // OnKilled from running twice. For example, hp 1 hit for 3 becomes -2 and kills.
        if (hp <= 0)
        {
            if (isBoss)
            {
                Boss boss = this.gameObject.GetComponent<Boss>();
                if (boss != null)
                {
                    if (boss.IsAlive)
                    {
                        boss.OnKilled();
                    }
                }
            }
            else if (isEnemy)
            {
                Enemy enemy = this.gameObject.GetComponent<Enemy>();
                if (enemy != null)
                {
                    if (enemy.IsAlive)
                    {
                        enemy.OnKilled();
                    }
                }
            } else
            {
                // With neither flag set the object is the player, and death is recorded only by
                // clearing IsAlive on the level's player.
                CharacterControllerScript characterController = this.gameObject.GetComponent<CharacterControllerScript>();
                if (characterController != null)
                {
                    if (characterController.Level.Player.IsAlive)
                    {
                        characterController.Level.Player.IsAlive = false;
                    }
                }
            }
        } else
        {
            if (isBoss)
            {
                Boss boss = this.gameObject.GetComponent<Boss>();
                boss.OnDamaged();
            }
        }
    }

    void OnTriggerEnter2D(Collider2D otherCollider)
    {
        ShotScript shot = otherCollider.gameObject.GetComponent<ShotScript>();
        if (shot != null)
        {
            // Equal values mean the shot came from this object's own side, and it passes through
            // untouched.
            if (shot.isEnemyShot != this.isEnemy)
            {
                // While the player's sword is active, an enemy shot that reaches the player is
                // reflected instead: its direction and sprite are flipped and it is sent upward,
                // not destroyed.
                if (isEnemy || !GameState.Level.Player.IsDoSword)
                {
                    Damage(shot.damage);
                    Destroy(shot.gameObject);
                } else
                {
                    MoveScript move = otherCollider.gameObject.GetComponent<MoveScript>();
                    move.direction.x *= -1;
                    move.direction.y = 1;
                    Vector3 scale = otherCollider.gameObject.transform.localScale;
                    scale.x *= -1;
                    otherCollider.gameObject.transform.localScale = scale;
                }
            }
        }
    }
}
