/*
 * Runs the title screen's choice of the hero's sex as a two-step dialog, then creates the account.
 * Setup shows both characters and the sex buttons. SelectSex hides the other character, moves the
 * kept one to its confirm spot and swaps in the yes/no buttons. Yes sends CreateNewUser, stores
 * the returned ids, loads user info into DataManager and fades to the Loading scene; no goes back
 * to Setup. IsCanCloseByBackButton also works as a guard so that only one yes/no answer is handled
 * at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SexSelectWindow : WindowBase
{
    #region SerializeField

    /// <summary>はい・いいえボタン</summary>
    [SerializeField] private GameObject objYesNoButtons;
    /// <summary>性別選択ボタン</summary>
    [SerializeField] private GameObject objSexButtons;

    [SerializeField] private Text txtComment;

    /// <summary>
    /// Character transforms; slot i uses posSelect[i], scaleSelect[i], posConfirm[i] and
    /// scaleConfirm[i], so all five lists must line up by index.
    /// </summary>
    [SerializeField] private List<Transform> objCharas;
    
    [SerializeField] private Button btnClose;
    #endregion

    /// <summary>
    /// Set by SelectSex and read only when yes is pressed.
    /// </summary>
    private SexType select = SexType.boy;

    public List<Vector3> posSelect;
    public List<Vector3> posConfirm;

    public List<float> scaleSelect;

    public List<float> scaleConfirm;

    private const string TEXT_SELECT_SEX = 
        "主人公の性別を選んでください\n展開に大きな違いはございません";
    private const string TEXT_CONFIRM = "でよろしいですか？";
    private const string TEXT_BOY = "男性";
    private const string TEXT_GIRL = "女性";
    
    private const string NAME_COVER = "Cover";
    private GameObject objCover;

    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        base.OnOpenBeforeAni(p);
        objCover = btnClose.transform.Find(NAME_COVER).gameObject;
        
        if (objCover == null)
        {
            Debug.LogError("Miss Getting Item!");
            return;
        }
        Setup();
    }

    /// <summary>
    /// Resets the selection state; it runs on open and again whenever no is chosen, so it must undo
    /// everything SelectSex changes.
    /// </summary>
    private void Setup()
    {
        objYesNoButtons.SetActive(false);
        objSexButtons.SetActive(true);
        txtComment.text = TEXT_SELECT_SEX;
        actionByBackButton = ActionByBackButton.Close;
        IsCanCloseByBackButton = true;

        btnClose.interactable = true;
        objCover.SetActive(false);

        for (int i = 0; i < objCharas.Count; i++)
        {
            objCharas[i].gameObject.SetActive(true);
            objCharas[i].localPosition = posSelect[i];
            
            // Scale sets x and y from the list and keeps z at 1, e.g. 0.8 gives (0.8, 0.8, 1).
            var scale = scaleSelect[i];
            objCharas[i].localScale = new Vector3(scale, scale, 1);
        }
    }

    public void OnClick_Sex(int sex)
    {
        SelectSex((SexType)sex);
    }

    private void SelectSex(SexType sex)
    {
        select = sex;
        
        switch (sex)
        {
            case SexType.boy :
                txtComment.text = "男性でよろしいですか？";   
                objCharas[1].gameObject.SetActive(false);
                break;
            case SexType.girl :
                txtComment.text = "女性でよろしいですか？";
                objCharas[0].gameObject.SetActive(false);
                break;
        }
        
        // While confirming, the back button does nothing, the close button is disabled and the
        // cover is shown over it.
        actionByBackButton = ActionByBackButton.None;
        btnClose.interactable = false;
        objCover.SetActive(true);

        objYesNoButtons.SetActive(true);
        objSexButtons.SetActive(false);

        // The list slot is (int)sex - 1; the lists must be ordered so that this slot is the
        // character the switch above left visible.
        var index = (int) sex - 1;
        objCharas[index].localPosition = posConfirm[index];
        
        var scale = scaleConfirm[index];
        objCharas[index].localScale = new Vector3(scale, scale, 1);
    }
    
    public void OnClick_YesNo(bool flag)
    {
        // A false flag means an answer is already being handled; yes leaves it false, while no
        // gets it back through Setup and a failed request through OnCreateNewUser.
        if (!IsCanCloseByBackButton) return;
        IsCanCloseByBackButton = false;

        if (flag)
        {
            CreateUser(select);
        }
        else
        {
            Setup();
        }
    }

    /// <summary>Userの作成</summary>
    private void CreateUser(SexType sex)
    {
        var connections = new Connections();
        connections.CreateNewUser((int) sex, OnCreateNewUser);
    }

    private void OnCreateNewUser(UserInit userInit, bool isError)
    {
        // On error the window stays in the confirm state, and yes/no may try again.
        if (isError)
        {
            IsCanCloseByBackButton = true;
            return;
        }
        
        // Ids from the server are stored before the user data request that follows.
        CryptographicProtection.CreateUser(userInit.user_id, userInit.crypted_user_id);
        Debug.Log("Title -> create user  ! userInit: " + userInit.ToString());

        GetUserData();
    }

    /// <summary>ユーザー情報の取得</summary>
    private void GetUserData()
    {
        var connections = new Connections();
        connections.GetDataInMapFirst((userInfo, isError) =>
        {
            // A failed fetch returns without touching the window state.
            if (isError) return;
            Debug.Log("Title -> login user : " + userInfo.ToString());
            
            DataManager.Instance.UpdateData(
                ApiDefine.user_info, userInfo);
            
            LoginSuccess();
        });
    }
    
    private void LoginSuccess()
    {
        // The scene change waits for the fade to finish.
        TitleUIManager.Instance.FadeIn(() =>
        {
            SceneSwitch.Instance.ChangeScene(SceneSwitch.SceneID.Loading, null);
        });
    }

    public override void OnClickBackButton()
    {
        // Runs the no path first, so Setup restores the selection state before the base
        // back-button handling runs.
        OnClick_YesNo(false);
        base.OnClickBackButton();
    }

    public void OnClick_Close()
    {
        CloseWindow();
    }
}
