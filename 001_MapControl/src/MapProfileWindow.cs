/*
 * Shows the player's profile from the stored UserInfo when the window opens: name, encrypted ID,
 * an optional badge icon and an animated Live2D character. Name and badge are changed through
 * child windows whose callbacks refresh the display here. Closing releases the Live2D resources.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapProfileWindow : WindowBase
{
    [SerializeField] private Text txtUserName;
    [SerializeField] private Image imageBatch;
    [SerializeField] private Text txtID;

    /// <summary>
    /// Optional callback run after the close animation, before the base close handling.
    /// </summary>
    protected NoParameterDel NewOnCloseAniEnd;

    private const string TEXT_ID = "ID：{0}";

    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        SetupUI();
        base.OnOpenBeforeAni(p);
    }

    private void SetupUI()
    {
        UserInfo info = DataManager.Instance.GetData<UserInfo>();
        Live2DCharaManager.Instance.PlayAni(Live2DCharaManager.Ani_Player_Idle, info.Sex.ToString(), 0.1f);
        txtUserName.text = info.user_name;
        txtID.text = string.Format(TEXT_ID, info.crypted_user_id);

        SetupCanbatch(info);
    }

    private void SetupCanbatch(UserInfo info)
    {
        // A canbatch_id of 0 means no badge, so the image is hidden.
        if (info.canbatch_id != 0)
        {
            imageBatch.gameObject.SetActive(true);
            ResourcesLoader.Instance.LoadCollectionIconSprite(imageBatch, info.canbatch_id);
        }
        else
        {
            imageBatch.gameObject.SetActive(false);
        }

    }

    public void OnClick_Close()
    {
        CloseWindow();
    }

    public void OnClick_ChangeName()
    {
        ToChangeNameWindowPara para = new ToChangeNameWindowPara(ChangeNameState.UserName, 0);
        para.OnChangeName = (string name) => {
            txtUserName.text = name;
        };
        MapUIManager.Instance.Open<MapChangeNameWindow>(para);
    }

    public void OnClick_ChangeBatch()
    {
        WindowParameter para = new WindowParameter();
        // Re-reads UserInfo after the collection window closes and redraws the badge from it.
        para.OnClose = () => {
            UserInfo info = DataManager.Instance.GetData<UserInfo>();
            SetupCanbatch(info);
        };
        MapUIManager.Instance.Open<CollectionWindow>(para);
    }

    public override void OnCloseAniEnd()
    {
        SingletonDontDestroyMonoBehaviour<AssetLoader>.Instance.ClearResources(AssetLoader.Type.Live2DResources);
        if (NewOnCloseAniEnd != null)
        {
            NewOnCloseAniEnd();
        }
        base.OnCloseAniEnd();
    }

    public void OnClick_Chara()
    {
        // Random.Range with int bounds excludes the upper bound, so this picks 1 through
        // PlayerAnimationValue; e.g. a value of 3 gives 1, 2 or 3.
        int randomValue = Random.Range(1, Live2DCharaManager.Instance.PlayerAnimationValue + 1);
        Live2DCharaManager.Instance.PlayAni(string.Format(Live2DCharaManager.Ani_On_Click, randomValue), null, 0.1f);
    }
}
