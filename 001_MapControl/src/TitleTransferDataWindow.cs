using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Data transfer from the title menu: this device's player sets, or changes, the account and
/// password another device takes the data over with; Succeed opens the window for the reverse
/// (taking over a player on this device).
/// </summary>
public class TitleTransferDataWindow : WindowBase
{
    private const string TITLE_TRANSFER = "引き継ぎ設定";
    private const string TEXT_DONE = "引き継ぎ情報を設定しました";
    private const string TEXT_FAILED = "引き継ぎ情報を設定できませんでした";

    [SerializeField] private InputField inpAccount;
    [SerializeField] private InputField inpPasswd;
    [SerializeField] private InputField inpPasswdConfirm;
    /// <summary>The account and password set earlier, asked for when changing them.</summary>
    [SerializeField] private InputField inpAccountBefore;
    [SerializeField] private InputField inpPasswdBefore;

    public void OnClick_Create()
    {
        new Connections().RequestTransferAccountCreate(inpAccount.text, inpPasswd.text, inpPasswdConfirm.text, OnSet);
    }

    public void OnClick_EditAccount()
    {
        new Connections().RequestTransferAccountEdit(inpAccount.text, inpAccountBefore.text, inpPasswd.text, OnSet);
    }

    public void OnClick_EditPasswd()
    {
        new Connections().RequestTransferPasswdEdit(inpPasswd.text, inpPasswdConfirm.text, inpPasswdBefore.text, OnSet);
    }

    public void OnClick_Succeed()
    {
        TitleUIManager.Instance.Open<TitleSucceedDataWindow>();
    }

    public void OnClick_Close()
    {
        CloseWindow();
    }

    private void OnSet(bool isSuccess, bool isError)
    {
        if (isError) return;
        TitleUIManager.Instance.Open<TextWindow>(new ToTextWindowPara(TITLE_TRANSFER,
            isSuccess ? TEXT_DONE : TEXT_FAILED, TextWindowType.ButtonOK));
    }
}
