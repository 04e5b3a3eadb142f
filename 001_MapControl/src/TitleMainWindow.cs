/*
 * Starts play from the title screen once IsCanIn is set. After the title connection call, OnStart
 * sends the local server type straight to loading. A user not yet created goes to sex select,
 * passing the terms window first if the terms are not yet accepted. An existing user gets a user
 * info fetch that ends in the fade to the Loading scene.
 */
using UnityEngine;

public class TitleMainWindow : WindowBase
{
    public bool IsCanIn;

    public void OnClick_Start()
    {
        if (!IsCanIn) return;
        
        SoundManager.Instance.PlaySE(SE.SE_009, true);
                
        var connections = new Connections();
        connections.ConnectionInTitle(OnStart);
    }

    private void OnStart()
    {
        //ローカルフラグでservertype切り替え
        if (DataManager.Instance.ServerType == SERVER_TYPE.SERVER_TYPE_LOCAL)
        {
            LoginSuccess();
            return;
        }
        
        // New users who have not accepted the terms see the terms window; its callback opens sex
        // select once they agree.
        if (!LocalData.IsUserCreated)
        {
            if (LocalData.IsAgreeTerms)
            {
                TitleUIManager.Instance.Open<SexSelectWindow>();
            }
            else
            {
                ToAgreeTermsPara para = new ToAgreeTermsPara(() =>
                {
                    TitleUIManager.Instance.Open<SexSelectWindow>();
                });
                TitleUIManager.Instance.Open<TitleAgreeTermsWindow>(para);
            }
        }
        else
        {
            GetUserData();
        }
    }

    private void GetUserData()
    {
        var connections = new Connections();
        BaseUIManager.Instance.ShowLoadingIcon(true);
        connections.GetDataInTitle((userInfo, isError) =>
        {
            // The loading icon is hidden first thing in the callback, on error as well.
            BaseUIManager.Instance.ShowLoadingIcon(false);
            if (isError) return;
            Debug.Log("Title -> login user : " + userInfo.ToString());
            
            DataManager.Instance.UpdateData(
                ApiDefine.user_info, userInfo);
            
            LoginSuccess();
        });
    }
    
    private void LoginSuccess()
    {
        TitleUIManager.Instance.FadeIn(() =>
        {
            SceneSwitch.Instance.ChangeScene(SceneSwitch.SceneID.Loading, null);
        });
    }

    public void OnClick_Menu()
    {
        if (!IsCanIn) return;
        
        var connections = new Connections();
        connections.ConnectionInTitle(() =>
        {
            TitleUIManager.Instance.Open<TitleMenuWindow>();
        });
    }
}
