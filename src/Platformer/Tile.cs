/*
 * Tile size in world units, used by spike tiles' area checks.
 */
using UnityEngine;

namespace Platformer {
    public class Tile {
        public const float Width = 0.7f;
        public const float Height = 0.56f;
    }
}
