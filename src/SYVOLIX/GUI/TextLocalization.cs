/*
 * Caches the Text label on this object in Awake, then in Start writes the localized wording for
 * type into it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SYVOLIX.GUI
{
    public class TextLocalization : MonoBehaviour
    {
        private Text text;
        public TextComponent type;

        void Awake()
        {
            text = GetComponent<Text>(); 
        }

        // Use this for initialization
        void Start()
        {
            // Awake runs before Start, so text is already cached here; with no Text component,
            // text is null and this line throws.
            text.text = Singleton<LocalizationManager>.instance.LocalizedText(type); 
        }
    }
}
