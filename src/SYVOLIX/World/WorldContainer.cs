/*
 * Scene holder for the theme list that WorldManager picks from.
 */
using UnityEngine;

namespace SYVOLIX.World
{
    public class WorldContainer : Singleton<WorldContainer>
    {
        public WorldData[] Worlds;
    }
}
