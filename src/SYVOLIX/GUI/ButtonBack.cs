/*
 * Forwards a back action to the GUIManager singleton, which closes its topmost open screen.
 */
using SYVOLIX.IAP;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

namespace SYVOLIX.GUI
{
    public class ButtonBack : MonoBehaviour
    {
        public void GoBack()
        {
            Singleton<GUIManager>.Instance.GoBack();
        }
    }
}
