/*
 * One scenery theme set up in the Inspector, holding the five sprites that World applies. The
 * properties are read-only, so themes cannot be changed through this class at runtime.
 */
using UnityEngine;

namespace SYVOLIX.World
{
    [System.Serializable]
    public class WorldData
    {
        [SerializeField]
        private string world;
        [SerializeField]
        private Sprite tree;
        [SerializeField]
        private Sprite sun;
        [SerializeField]
        private Sprite mountain;
        [SerializeField]
        private Sprite cloud;
        [SerializeField]
        private Sprite lighthouse;

        public Sprite Tree { get { return tree; } }
        public Sprite Sun { get { return sun; } }
        public Sprite Mountain { get { return mountain; } }
        public Sprite Cloud { get { return cloud; } }
        public Sprite Lighthouse { get { return lighthouse; } }
    }
}
