using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using TwitterKit.Unity;

/// <summary>
/// Facebook and Twitter sign-in for the account links. Transfer links this player to the signed-in
/// SNS account (sns_register); Succeed takes over, on this device, the player linked to it
/// (transfer_do), and the title starts again with that player.
/// </summary>
public class SNSConnect
{
    private const string TITLE_TAKE_OVER = "引き継ぎ完了";
    private const string TEXT_TAKE_OVER = "データの引き継ぎが\n完了しました";
    private const string TITLE_INVITE = "友達を招待する";
    private const string TEXT_INVITE = "一緒に遊ぼう！";
    private const string EXPIRE_FORMAT = "yyyy-MM-dd HH:mm:ss";

    private bool isReady;
    private bool isNoAccount;

    public bool IsFacebookConnect
    {
        get { return FB.IsLoggedIn; }
    }

    public bool IsTwitterConnect
    {
        get { return Twitter.Session != null; }
    }

    /// <summary>
    /// onReady runs once the SDKs are set up and their login state is known.
    /// </summary>
    public void Init(NoParameterDel onReady = null)
    {
        Twitter.Init();
        InitDelegate ready = () =>
        {
            isReady = true;
            if (isNoAccount) LogoutAll();
            if (onReady != null) onReady();
        };
        if (FB.IsInitialized) ready();
        else FB.Init(ready);
    }

    /// <summary>
    /// This device has no player: SNS logins left from an earlier player are dropped (on the device only).
    /// </summary>
    public void OnNoAccount()
    {
        isNoAccount = true;
        if (isReady) LogoutAll();
    }

    public void FacebookConnect(TypeTransfer type, NoParameterDel onDone)
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile" }, (ILoginResult result) =>
        {
            if (result.Cancelled || !string.IsNullOrEmpty(result.Error) || !FB.IsLoggedIn)
            {
                Debug.Log("Facebook login failed : " + result.Error);
                return;
            }
            AccessToken token = result.AccessToken;
            if (type == TypeTransfer.Succeed)
            {
                TransferDo(TypeTransferWay.Facebook, token.UserId, onDone);
                return;
            }
            new Connections().RequestSNSRegister(token.TokenString, token.ExpirationTime.ToString(EXPIRE_FORMAT), token.UserId,
                (bool isSuccess, bool isError) => OnRegister(TypeTransferWay.Facebook, isSuccess && !isError, onDone));
        });
    }

    public void TwitterConnect(TypeTransfer type, NoParameterDel onDone)
    {
        Twitter.LogIn((TwitterSession session) =>
        {
            if (type == TypeTransfer.Succeed)
            {
                TransferDo(TypeTransferWay.Twitter, session.id.ToString(), onDone);
                return;
            }
            new Connections().RequestSNSRegister(session.authToken.token, session.authToken.secret, session.id, session.userName,
                (bool isSuccess, bool isError) => OnRegister(TypeTransferWay.Twitter, isSuccess && !isError, onDone));
        }, (ApiError error) =>
        {
            Debug.Log("Twitter login failed : " + error.message);
        });
    }

    public void FacebookRemove(NoParameterDel onDone)
    {
        Remove(TypeTransferWay.Facebook, onDone);
    }

    public void TwitterRemove(NoParameterDel onDone)
    {
        Remove(TypeTransferWay.Twitter, onDone);
    }

    /// <summary>
    /// Logs out of the SNS on this device without telling the server.
    /// </summary>
    public void OnlyLogout(TypeTransferWay way)
    {
        if (way == TypeTransferWay.Facebook) FB.LogOut();
        else if (way == TypeTransferWay.Twitter) Twitter.LogOut();
    }

    public void FacebookInviteFriend(NoParameterDel onSent)
    {
        FB.AppRequest(TEXT_INVITE, null, null, null, null, string.Empty, TITLE_INVITE, (IAppRequestResult result) =>
        {
            if (result.Cancelled || !string.IsNullOrEmpty(result.Error)) return;
            if (onSent != null) onSent();
        });
    }

    /// <summary>
    /// The taken-over player becomes this device's player; after the notice the title starts again.
    /// </summary>
    public static void TakeOver(TransferData data, NoParameterDel onDone)
    {
        CryptographicProtection.CreateUser(data.user_id, data.crypted_user_id);
        if (onDone != null) onDone();
        TitleUIManager.Instance.Open<TextWindow>(new ToTextWindowPara(TITLE_TAKE_OVER, TEXT_TAKE_OVER, TextWindowType.ButtonOK, () =>
        {
            SceneSwitch.Instance.ChangeScene(SceneSwitch.SceneID.Title, null);
        }));
    }

    private void LogoutAll()
    {
        OnlyLogout(TypeTransferWay.Facebook);
        OnlyLogout(TypeTransferWay.Twitter);
    }

    /// <summary>
    /// A link the server refused is logged out again, so the SNS state keeps matching the server's.
    /// </summary>
    private void OnRegister(TypeTransferWay way, bool isSuccess, NoParameterDel onDone)
    {
        if (!isSuccess)
        {
            OnlyLogout(way);
            return;
        }
        if (onDone != null) onDone();
    }

    private void Remove(TypeTransferWay way, NoParameterDel onDone)
    {
        new Connections().RequestSNSRemove(way, (bool isSuccess, bool isError) =>
        {
            if (isError || !isSuccess) return;
            OnlyLogout(way);
            if (onDone != null) onDone();
        });
    }

    private static void TransferDo(TypeTransferWay way, string personId, NoParameterDel onDone)
    {
        new Connections().RequestTransferDo(way, personId, (TransferData data, bool isError) =>
        {
            if (isError) return;
            TakeOver(data, onDone);
        });
    }
}

/// <summary>
/// Succeed: take over another device's player. Transfer: link this player to the SNS account.
/// </summary>
public enum TypeTransfer
{
    Succeed,
    Transfer,
}

/// <summary>
/// The request key "type" of the transfer and SNS APIs; Facebook and Twitter are also the values of
/// UserInfo.sns_list, and their names are shown on the link buttons (TWITTER, the same value, comes
/// after Twitter so that ToString gives "Twitter").
/// </summary>
public enum TypeTransferWay
{
    Account = 0,
    Facebook = 1,
    Twitter = 2,
    TWITTER = Twitter,
}
