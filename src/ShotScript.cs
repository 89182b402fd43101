/*
 * Carries a projectile's owner flag and damage, and destroys the projectile 0.8 seconds after it
 * spawns.
 */
using UnityEngine;
using PlatformerLib;

public class ShotScript : MonoBehaviour
{
    public bool isEnemyShot;
    public int damage = 1;

    void Start()
    {
        Destroy(gameObject, 0.8f);
    }
}
