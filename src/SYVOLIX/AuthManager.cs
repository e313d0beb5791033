using UnityEngine;

namespace SYVOLIX
{
    public class AuthManager
    {
        private static bool authenticated;

        public static bool Authenticated { get { return authenticated; } }

        /// <summary>
        /// Runs at most once per process. On a first run it starts unauthenticated and records
        /// Anonymous, so later launches take the Anonymous branch.
        /// </summary>
        public static void Init()
        {
            // 한번만 인증시도
            if (authenticated)
                return;

            // 첫 실행일 경우
            if (!PlayerPrefs.HasKey(CommonKey.AuthMethod))
            {
                // 미인증으로 시작
                StatusManager.instance.RaiseOnAuthDone();
                PlayerPrefs.SetInt(CommonKey.AuthMethod, (int)AuthMethod.Anonymous);
                PlayerPrefs.Save();
                authenticated = true;
            }
            else
            {
                switch (PlayerPrefs.GetInt(CommonKey.AuthMethod))
                {
                    // None never raises OnAuthDone, so listeners such as the ad counter fetch do not
                    // run on this path.
                    case (int)AuthMethod.None:
                        // 미인증으로 시작
                        break;
                    case (int)AuthMethod.Anonymous:
                        // 미인증으로 시작
                        StatusManager.instance.RaiseOnAuthDone();
                        break;
                    case (int)AuthMethod.Google:
                        // 자동인증 또는 강제인증 후 결과 송출
                        GPGSManager.instance.Authenticate(null);
                        break;
                }
            }

            authenticated = true;
        }
    }
}
