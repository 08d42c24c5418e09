/*
 * Tile kinds, with None as zero, which is the default value of an unset TileType.
 */
using Microsoft.Xna.Framework;

namespace GameCreator.World
{
    enum TileType
    {
        None = 0,
        Grass = 1,
        Bricks = 2,
        Metal = 3,
        Wood = 4
    }
}
