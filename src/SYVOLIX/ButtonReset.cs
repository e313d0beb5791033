/*
 * Resets the player: signs out of Google Play Games if authenticated, stores the anonymous auth
 * method, calls UserData.MakeNewData, deletes every PlayerPrefs key, saves, then quits the
 * application.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SYVOLIX
{
    public class ButtonReset : MonoBehaviour
    {
        public void ResetData()
        {
            if (GPGSManager.instance.Authenticated == true)
            {
                GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
            }

            PlayerPrefs.SetInt(CommonKey.AuthMethod, (int)AuthMethod.Anonymous);
            PlayerPrefs.Save();

            UserData.MakeNewData();
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();

            Application.Quit();
        }
    }
}
