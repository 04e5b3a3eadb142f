// Stand-in for Twitter Kit for Unity (namespace TwitterKit.Unity), the members the game's SNSConnect calls.
// There is no sign-in service: there is never a session, and every log-in fails as cancelled on the next
// frame.
using System;
using SdkStandIns;

namespace TwitterKit.Unity
{
    public class TwitterAuthToken
    {
        public string token;
        public string secret;
    }

    public class TwitterSession
    {
        public long id;
        public string userName;
        public TwitterAuthToken authToken;
    }

    public class ApiError
    {
        public int code;
        public string message;
    }

    public static class Twitter
    {
        public static TwitterSession Session
        {
            get { return null; }
        }

        public static void Init()
        {
        }

        public static void LogIn(Action<TwitterSession> successCallback, Action<ApiError> failureCallback)
        {
            SdkClock.NextFrame(() => failureCallback(new ApiError { code = 1, message = "login cancelled" }));
        }

        public static void LogOut()
        {
        }
    }
}
