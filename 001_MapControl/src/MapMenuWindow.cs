/*
 * Map menu window whose buttons open other windows, start friend and Play Games actions, ask for a
 * review or return to the title scene. On open, if either submission flag is set, every object in
 * objsSubmit is hidden. OnCloseAniEnd runs the optional m_NewOnCloseAniEnd hook before the base
 * close handling.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapMenuWindow : WindowBase {
    [SerializeField]
    private List<GameObject> objsSubmit;

    private const string TITLE_SUPPORT = "サポート";

    /// <summary>
    /// Optional hook; when null, OnCloseAniEnd runs only the base handling.
    /// </summary>
    protected NoParameterDel m_NewOnCloseAniEnd;

    protected override void OnOpenBeforeAni(WindowParameter p) {
        base.OnOpenBeforeAni(p);

        if ((DataManager.Instance.IsSubmissionVer) || (DataManager.Instance.isDebugSubmissionVer)) {
            SetupSubmit();
        }
    }

    private void SetupSubmit() {
        for (int idx = 0; idx < objsSubmit.Count; idx++) {
            objsSubmit[idx].SetActive(false);
        }
    }

    public void OnClick_Close() {
        CloseWindow();
    }

    public void OnClick_Event() {
        MapUIManager.Instance.Open<PastEventWindow>();
    }

    public void OnClick_Collection() {
        MapUIManager.Instance.Open<CollectionWindow>();
    }

    public void OnClick_Profile() {
        MapUIManager.Instance.Open<MapProfileWindow>();
    }

    public void OnClick_Friend() {
        // The friend list is fetched before FriendMainWindow opens; with local data the button
        // does nothing.
        if (!DataManager.Instance.IsUseLocalData) {
            Connections cons = new Connections();

            cons.GetFriendList(delegate () {
                MapUIManager.Instance.Open<FriendMainWindow>();
            });
        }
    }

    public void OnClick_Vip() {
        MapUIManager.Instance.OpenPurchaseWindow(ObjKind.KIND_ITEM);
    }

    public void OnClick_Option() {
        MapUIManager.Instance.Open<MapOptionWindow>();
    }

    public void OnClick_Support() {
        MapUIManager.Instance.Open<MapSupportWindow>();
    }

    public void OnClick_Title() {
        // The menu closes first, then the fade runs and the title scene loads in its callback.
        CloseWindow();
        MapUIManager.Instance.FadeIn(() => {
            SceneSwitch.Instance.ChangeScene(SceneSwitch.SceneID.Title);
        });
    }

    /// <summary>
    /// Playストアボタン処理
    /// </summary>
    public void OnPlayStore() {
        Debug.Log("GPG initializeInstance start!!");
        Debug.Log("GPG Activate start!!");
        // Play Games is activated as the Social platform before authenticating; the achievements
        // UI opens only on success.
        GooglePlayGames.PlayGamesPlatform.Activate();
        UnityEngine.Social.localUser.Authenticate((bool success) => {
            if (success) {
                Debug.Log("GPG Authenticate success!!");
                UnityEngine.Social.ShowAchievementsUI();

            }
        });
    }

    /// <summary>
    /// レビューボタン処理
    /// </summary>
    public void OnReview() {
        string title = "お願い";
        string msg = "レビューしてください！";

        // Only the Yes button requests the rating UI.
        BaseUIManager.Instance.Open<TextWindow>(new ToTextWindowPara(title, msg, TextWindowType.ButtonYesAndNo, () => {
            // yesButton時、動作

            RatingUtil.RequestUI();
        }));
    }

    public override void OnCloseAniEnd() {
        if (m_NewOnCloseAniEnd != null) {
            m_NewOnCloseAniEnd();
        }
        base.OnCloseAniEnd();
    }
}
