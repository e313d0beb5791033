/*
 * Restores the saved volume in Awake. On Start it shows the splash and initialises authentication
 * and the GUI. When resetData is ticked, it also signs out, wipes PlayerPrefs and creates fresh
 * user data.
 */
using UnityEngine;

namespace SYVOLIX
{
    public class GameInitializer : Singleton<GameInitializer>
    {
        [SerializeField]
        private bool resetData;

        [SerializeField]
        private GameObject splashPanel;

        protected override void Awake()
        {
            base.Awake();

            // load audio settings
            if (PlayerPrefs.HasKey(CommonKey.Volume))
            {
                switch (PlayerPrefs.GetString(CommonKey.Volume))
                {
                    // These strings are the enum names AudioSettings saves with ToString; any
                    // other value leaves Volume unchanged.
                    case "Mute":
                        AudioSettings.Volume = Volume.Mute;
                        break;
                    case "Unmute":
                        AudioSettings.Volume = Volume.Unmute;
                        break;
                    default:
                        break;
                }
            }
            else
                AudioSettings.Volume = Volume.Unmute;   // 불륨 설정 안 돼 있으면 언뮤트 기본 설정

        }

        private void Start()
        {
            // 스플래시 활성화
            splashPanel.SetActive(true);

            // 인증 매니저 Init
            AuthManager.Init();

            // GUI Manager 초기화
            GUIManager.instance.Init();

            // 데이터 리셋 옵션이 켜져 있는 경우
            if (resetData)
            {
                // 로그아웃
                if (GPGSManager.instance.Authenticated)
                    GooglePlayGames.PlayGamesPlatform.Instance.SignOut();

                // 데이터 리셋
                PlayerPrefs.DeleteAll();
                // The reset runs after AuthManager.Init, so this launch has already authenticated;
                // Anonymous is stored so the next launch takes that branch.
                PlayerPrefs.SetInt(CommonKey.AuthMethod, (int)AuthMethod.Anonymous);
                PlayerPrefs.Save();

                // Make new user data
                UserData.MakeNewData();
            }
        }

        public void DeactivateSplash()
        {
            splashPanel.SetActive(false);
        }
    }
}
