/*
 * Shows the player's free and paid coin counts and opens a support web page whose address is built
 * from the encrypted user id.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapSupportWindow : WindowBase {
    [SerializeField] Text txtCoinInfo;

    const string TEXT_COIN_INFO = "無償コイン　{0}\n有償コイン　{1}";
    public const string TITLE_SUPPORT = "問い合わせ";

    private string crypted_user_id = string.Empty;


    protected override void OnOpenBeforeAni(WindowParameter p) {
        base.OnOpenBeforeAni(p);

        UserInfo userInfo = DataManager.Instance.GetData<UserInfo>();

        txtCoinInfo.text = string.Format(TEXT_COIN_INFO, userInfo.free_coin, userInfo.paid_coin);
        // Kept from the open so that OnClick_Conect can build the support page address later.
        crypted_user_id = userInfo.crypted_user_id;
    }

    public void OnClick_Close() {
        CloseWindow();
    }

    public void OnClick_Conect() {
        ToWebViewWindowPara para = new ToWebViewWindowPara(TITLE_SUPPORT, GlobalSettings.GetWebPageURL(WebViewKind.Support, crypted_user_id));
        MapUIManager.Instance.Open<WebViewWindow>(para);
    }
}
