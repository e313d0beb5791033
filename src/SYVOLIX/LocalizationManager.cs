/*
 * Picks Korean or English UI text and the title logo from the device's system language. Korean
 * devices get the Korean variant and every other language gets the English one. Requests that the
 * switches don't handle fall back to null or an empty string.
 */
using UnityEngine;

namespace SYVOLIX
{
    public class LocalizationManager : Singleton<LocalizationManager>
    {
        [SerializeField]
        private Sprite koLogo;
        [SerializeField]
        private Sprite enLogo;

        public SystemLanguage Language {
            // The system language is read on every call, so no choice is cached and the player
            // cannot pick one.
            get { return Application.systemLanguage; }
        }

        /// <summary>
        /// Only GAMETITLE is handled; any other ImageComponent reaches the default return below.
        /// </summary>
        public Sprite LocalizedImage(ImageComponent image)
        {
            switch(image)
            {
                case ImageComponent.GAMETITLE:
                    {
                        if (Language == SystemLanguage.Korean)
                        {
                            return koLogo;
                        }
                        else
                        {
                            return enLogo;
                        }
                    }
            }
            // default(Sprite) is null, so callers get no sprite for unhandled components.
            return default(Sprite);
        }

        /// <summary>
        /// Each handled TextComponent returns one of two fixed strings, and the Korean one only
        /// when Language is exactly SystemLanguage.Korean.
        /// </summary>
        public string LocalizedText(TextComponent text)
        {
            switch(text)
            {
                case TextComponent.START:
                {
                    if (Language == SystemLanguage.Korean)
                    {
                        // The embedded line break splits this prompt over two lines in the
                        // displayed text.
                        return "눌러서\n시작하기";
                    }
                    else
                    {
                        return "Tap to Start";
                    }
                }
                            
                case TextComponent.CUSTOM:
                {
                    if (Language == SystemLanguage.Korean)
                    {
                        return "캐릭터";
                    }
                    else
                    {
                        return "FRIENDS";
                    }
                }
                            
                case TextComponent.IAP:
                {
                    if (Language == SystemLanguage.Korean)
                    {
                        return "상점";
                    }
                    else
                    {
                        return "SHOP";
                    }
                            
                }

                case TextComponent.INST:
                {
                    if (Language == SystemLanguage.Korean)
                    {
                        return "게임 방법";
                    }
                    else
                    {
                        return "How to Play";
                    }
                }

                case TextComponent.GIFT:
                {
                    if (Language == SystemLanguage.Korean)
                    {
                        return "마구 누르세요!";
                    }
                    else
                    {
                        return "SMASH!";
                    }
                }
                                            
                case TextComponent.NEWAVATAR:
                {
                    if (Language == SystemLanguage.Korean)
                    {
                        return "새로운 친구!";
                    }
                    else
                    {
                        return "NEW FRIEND!";
                    }
                }
                case TextComponent.ADDCHANCE:
                {
                    if (Language == SystemLanguage.Korean)
                    {
                        return "한 번 더!";
                    }
                    else
                    {
                        return "MORE!";
                    }
                }

                default:
                    // Unhandled TextComponent values yield an empty string rather than null.
                    return string.Empty;
            }
        }

        /// <summary>
        /// Every Alerts value yields an empty string, because the argument is not read.
        /// </summary>
        public string LocalizedAlert(Alerts alert)
        {
            return string.Empty;
        }
    }
}
