#if (UNITY_ANDROID || UNITY_IPHONE) && !NO_GPGS

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.OurUtils;
    using UnityEngine;
 
#if UNITY_ANDROID
    using GooglePlayGames.Android;
#elif (UNITY_IPHONE || UNITY_STANDALONE_OSX)
    using GooglePlayGames.IOS;
#endif

    internal class PlayGamesClientFactory
    {
        internal static IPlayGamesClient GetPlatformPlayGamesClient() {
            if (Application.isEditor)
                return new DummyClient();
#if UNITY_ANDROID
            return new AndroidClient();
#elif (UNITY_IPHONE || UNITY_STANDALONE_OSX)
            return new IOSClient();
#else
            return null;
#endif
        }
    }
}

#endif
