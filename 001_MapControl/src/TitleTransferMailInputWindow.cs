using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Takes over, on this device, the player whose transfer account and password are entered
/// (transfer_do); the title then starts again with that player.
/// </summary>
public class TitleTransferMailInputWindow : WindowBase
{
    private const string TITLE_TRANSFER = "引き継ぎ";
    private const string TEXT_FAILED = "アカウントかパスワードが違います";

    [SerializeField] private InputField inpAccount;
    [SerializeField] private InputField inpPasswd;

    public void OnClick_Ok()
    {
        new Connections().RequestTransferDo(TypeTransferWay.Account, inpAccount.text, inpPasswd.text, (TransferData data, bool isError) =>
        {
            if (isError)
            {
                TitleUIManager.Instance.Open<TextWindow>(new ToTextWindowPara(TITLE_TRANSFER, TEXT_FAILED, TextWindowType.ButtonOK));
                return;
            }
            SNSConnect.TakeOver(data, null);
        });
    }

    public void OnClick_Close()
    {
        CloseWindow();
    }
}
