/*
 * Raises spikes on a tile after the player has stood on it. Each frame it tests the tile's area
 * for the player, starts a timer on contact, and spawns the world's spike prefab once WaitSeconds
 * have passed. When the player is off the tile after that, the spikes are removed and the timer
 * resets.
 */
using System;
using UnityEngine;
using PlatformerLib;


namespace Platformer {
    public class SpikeTile : MonoBehaviour {
        public int WaitSeconds { get; set; }

        public float ElapsedGameTime { get; set; }

        bool spikesShowen;
        Worlds world;
        public Worlds World {
            get { return world; }
            set { world = value; }
        }

        public LayerMask whatIsPlayer;
        public Transform groundCheck;
        GameObject spikeInstance;

        bool isUserOnTile;
        private float groundRadius = 0.1f;

        // Use this for initialization
        void Start() {
            WaitSeconds = 2;
        }

        // Update is called once per frame
        void Update() {
            isUserOnTile = Physics2D.OverlapArea(transform.position, new Vector2(transform.position.x + Tile.Width, transform.position.y + Tile.Height), whatIsPlayer);
            // Once the timer starts, it keeps running even if the player steps off, so leaving
            // early does not cancel the countdown.
            if (isUserOnTile || ElapsedGameTime != 0)
                ElapsedGameTime += Time.deltaTime;

            if (WaitSeconds <= ElapsedGameTime && !spikesShowen) {
                spikesShowen = true;
                string tileName = String.Format(@"Content/Levels/" + world.ToString() + @"/Tiles/{0}", "SpikesTile");
                spikeInstance = Instantiate(Resources.Load(tileName, typeof(GameObject))) as GameObject;
                for (var i = transform.position.y; i < transform.position.y + Tile.Height; i += 0.01f) {
                    spikeInstance.transform.position = new Vector2(transform.position.x, i);
                }
            }
            else if (spikesShowen && !isUserOnTile) {
                // Clearing the timer to zero stops it, because it only advances again when the
                // player is detected on the tile.
                spikesShowen = false;
                ElapsedGameTime = 0;
                Destroy(spikeInstance);
            }
        }
    }
}
