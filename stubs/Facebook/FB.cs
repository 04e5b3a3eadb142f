// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity), the members the game's SNSConnect
// calls. There is no sign-in service: initialisation completes on the next frame, every log-in and app
// request answers cancelled on the next frame, and nobody is ever logged in.
using System;
using System.Collections.Generic;
using SdkStandIns;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IAppRequestResult : IResult
    {
    }

    public class AccessToken
    {
        public string TokenString { get; private set; }
        public DateTime ExpirationTime { get; private set; }
        public string UserId { get; private set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return false; }
        }

        public static void Init(InitDelegate onInitComplete)
        {
            SdkClock.NextFrame(() =>
            {
                IsInitialized = true;
                if (onInitComplete != null) onInitComplete();
            });
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            SdkClock.NextFrame(() => callback(new CancelledResult()));
        }

        /// <summary>
        /// The body is empty: in the Facebook SDK, LogOut ends the session and drops the access
        /// token. Here log-in always answers cancelled, so there is never a token to drop.
        /// </summary>
        public static void LogOut()
        {
        }

        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
            int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            SdkClock.NextFrame(() => callback(new CancelledResult()));
        }

        sealed class CancelledResult : ILoginResult, IAppRequestResult
        {
            public string Error
            {
                get { return null; }
            }

            public bool Cancelled
            {
                get { return true; }
            }

            public AccessToken AccessToken
            {
                get { return null; }
            }
        }
    }
}
