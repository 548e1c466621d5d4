// Stand-in for the Facebook SDK for Unity: sign-in only; the access token comes from the FB_TOKEN setting.
using System;
using System.Collections.Generic;

namespace Facebook.Unity {
    public interface ILoginResult { }
    public interface IAccessTokenRefreshResult { AccessToken AccessToken { get; } }
    public class AccessToken { public static AccessToken CurrentAccessToken; public string TokenString; }

    public static class FB {
        public static bool IsInitialized, IsLoggedIn;
        public static string ClientToken => "";
        public static void Init(Action onInitComplete, Action<bool> onHideUnity) { IsInitialized = true; onInitComplete(); }
        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback) {
            var token = Environment.GetEnvironmentVariable("FB_TOKEN") ?? "";
            IsLoggedIn = token != "";
            AccessToken.CurrentAccessToken = new AccessToken { TokenString = token };
            callback(null);
        }
    }
}
