/*
 * Holds the avatar list set in the inspector and indexes it for lookup. Awake fills AvatarDict,
 * keyed by each AvatarData's Index, and Indices in array order; a repeated Index makes
 * Dictionary.Add throw. The properties hand out the serialized array and the live collections, not
 * copies.
 */
using System.Collections.Generic;
using SYVOLIX.GUI;
using UnityEngine;

namespace SYVOLIX.Player
{
    public class AvatarContainer : Singleton<AvatarContainer>
    {
        [SerializeField]
        private AvatarData[] avatars;
        private List<int> indices = new List<int>();
        private Dictionary<int, AvatarData> avatarDict = new Dictionary<int, AvatarData>();
        public AvatarData[] Avatars
        {
            get { return avatars; }
        }
        public Dictionary<int, AvatarData> AvatarDict
        {
            get { return avatarDict; }
        }
        public List<int> Indices {
            get { return indices; }
        }

        protected override void Awake()
        {
            base.Awake();
            for (var i = 0; i < Avatars.Length; i++)
            {
                avatarDict.Add(Avatars[i].Index, Avatars[i]);
                indices.Add(Avatars[i].Index);
            }
        }
    }
    /// <summary>
    /// Inspector-set data for one avatar: its lookup index, acquisition type, sprite and a required
    /// value, all read-only from code.
    /// </summary>
    [System.Serializable]
    public class AvatarData
    {
        [SerializeField]
        private int index;
        [SerializeField]
        private AcqType type;
        [SerializeField]
        private Sprite sprite;
        [SerializeField]
        private int requiredValue;

        public AcqType Type { get { return type; } }
        public Sprite Sprite { get { return sprite; } }
        public int Index { get { return index; } }
        public int RequiredValue { get { return requiredValue; } }

    }
}
