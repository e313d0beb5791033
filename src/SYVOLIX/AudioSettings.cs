/*
 * Holds the global volume setting and persists it to PlayerPrefs on every assignment, storing the
 * enum name that GameInitializer reads back.
 */
using UnityEngine;

namespace SYVOLIX
{
    public class AudioSettings : MonoBehaviour
    {
        private static Volume volume;
        public static Volume Volume
        {
            get { return volume; }
            set
            {
                volume = value;
                // save audio settings
                PlayerPrefs.SetString(CommonKey.Volume, value.ToString());
                PlayerPrefs.Save();
            }
        }
    }
}
