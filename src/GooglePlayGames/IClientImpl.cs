#if UNITY_ANDROID || (UNITY_IOS && !NO_GPGS) || UNITY_DASHBOARD

using System;
using GooglePlayGames.OurUtils;
using UnityEngine;

namespace GooglePlayGames
{
    using BasicApi;
    using BasicApi.Multiplayer;
    using BasicApi.SavedGame;
    using OurUtils;
    using UnityEngine.SocialPlatforms;

    internal interface IClientImpl
    {
        void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, BasicApi.PlayerStats> callback);

        void SetGravityForPopups(IntPtr apiClient, Gravity gravity);

        GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration(
            PlayGamesClientConfiguration clientConfig);

        TokenClient CreateTokenClient(bool reset);
    }
}
#endif
