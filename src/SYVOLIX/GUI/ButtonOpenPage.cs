using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace SYVOLIX.GUI
{
    /// <summary>
    /// 스크린을 불러오는 스크립트입니다.
    /// </summary>
    public class ButtonOpenPage : MonoBehaviour
    {
        /// <summary>
        /// 어떤 스크린을 불러올지 타겟팅 해줄 수 있습니다.
        /// </summary>
        public Screens target;

        /// <summary>
        /// 버튼에 따른 스크린을 불러옵니다.
        /// </summary>
        public void OpenPage()
        {
            // The IAP page cannot be opened during play, and it opens without the button sound
            // that every other page plays.
            if (target == Screens.IAP)
            {
                if (GameManager.instance.GameState == GameState.Playing)
                {
                    return;
                }
                else
                {
                    GUIManager.instance.OpenPage(target);
                }
            }
            else
            {
                AudioManager.instance.PlaySFX(SFXType.BUTTON);
                GUIManager.instance.OpenPage(target);
            }
        }
    }
}
