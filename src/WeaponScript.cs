/*
 * Fires projectiles on a cooldown. Update counts shootCooldown down each frame, and Attack spawns
 * a normal shot or a super fireball only when CanAttack reports the cooldown has run out, then
 * restarts the cooldown at shootingRate. Each shot is placed slightly above the weapon, tagged as
 * enemy or player fire, and sent left or right.
 */
using UnityEngine;


public class WeaponScript : MonoBehaviour
{
    public Transform shotPrefab;
    public Transform superFireBallPrefab;
    private float shootCooldown;
    public float shootingRate = 1.5f;
    float shoot = 1.5f;

    // Use this for initialization
    void Start()
    {
        // Because the cooldown starts at shootingRate, the first attack is possible only after one
        // full cooldown, 1.5 seconds by default.
        shootCooldown = shootingRate;
    }

    // Update is called once per frame
    void Update()
    {
        if (shootCooldown > 0)
            shootCooldown -= Time.deltaTime;
    }

    public void Attack(bool isEnemy, bool isFacingRight, bool isSuperFireball = false) {
        if (CanAttack) {
            shootCooldown = shootingRate;
            // A player attack uses up one fireball while any remain, but the count does not decide
            // whether the attack happens.
            if (!isEnemy && GameState.Level.Player.FireBallsCount > 0)
                GameState.Level.Player.FireBallsCount--;

            Transform shotTransform = null;
            if (!isSuperFireball)
                shotTransform = Instantiate(shotPrefab) as Transform;
            else
                shotTransform = Instantiate(superFireBallPrefab) as Transform;

            Vector3 position = transform.position;
            position.y = position.y + 0.15f;
            shotTransform.position = position;

            ShotScript shotScript = shotTransform.gameObject.GetComponent<ShotScript>();
            if (shotScript != null) {
                shotScript.isEnemyShot = isEnemy;
            }

            MoveScript moveScript = shotTransform.gameObject.GetComponent<MoveScript>();
            if (moveScript != null) {
                // Facing right also flips the shot's x scale to mirror its sprite.
                if (isFacingRight) {
                    moveScript.direction = new Vector2(1, 0);
                    var vector = shotTransform.localScale;
                    vector.x *= -1;
                    shotTransform.localScale = vector;
                } else
                    moveScript.direction = new Vector2(-1, 0);
            }
        }
    }

    public bool CanAttack {
        get {
            return shootCooldown <= 0f;
        }
    }
}
