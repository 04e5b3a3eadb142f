/*
 * Lets the player rename either their own user name or a cat, as chosen by the ChangeNameState in
 * the ToChangeNameWindowPara passed on open. OnOpenBeforeAni copies the parameter into fields and
 * lays out the buttons. OnClick_Done sends the typed name to ChangeUserName or ChangeCatName. Each
 * sends a server request and, on success, calls the caller's OnChangeName delegate, stores a
 * follow-up window in m_NewOnCloseAniEnd and closes. OnCloseAniEnd runs that stored action, so the
 * confirmation opens only after the close animation ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class MapChangeNameWindow : WindowBase
{
    [SerializeField] private InputField inputField;
    [SerializeField] private List<GameObject> objButtons;

    /// <summary>
    /// Local button positions: indexes 0 and 1 place two buttons side by side for cat renames, and
    /// index 2 centres the single button used otherwise.
    /// </summary>
    private readonly List<Vector2> btnPosions = new List<Vector2>
    {
        new Vector2(150, -24f),
        new Vector2(-130, -24f),
        new Vector2(0, -24f)
    };

    // for parameter
    protected ChangeNameState m_State;
    /// <summary>
    /// Supplied by the opener and called with the new name once the server accepts it.
    /// </summary>
    protected StringParameterDel m_OnChangeName;
    /// <summary>
    /// Follow-up run from OnCloseAniEnd; only a successful rename sets it.
    /// </summary>
    protected NoParameterDel m_NewOnCloseAniEnd;
    protected int m_CatID;

    private const string TITLE_IN_COMMON = "名前変更";
    private const string TEXT_IN_COMMON = "名前を変更したよ！";

    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        base.OnOpenBeforeAni(p);
        
        // p must be a ToChangeNameWindowPara, because the as-cast yields null for any other type.
        var para = p as ToChangeNameWindowPara;
        m_State = para.State;
        m_CatID = para.CatID;
        m_OnChangeName = para.OnChangeName;
        if (m_State == ChangeNameState.CatName)
        {
            objButtons[0].SetActive(true);
            objButtons[1].SetActive(true);
            objButtons[0].transform.localPosition = btnPosions[0];
            objButtons[1].transform.localPosition = btnPosions[1];
        }
        else
        {
            objButtons[0].SetActive(true);
            objButtons[1].SetActive(false);
            objButtons[0].transform.localPosition = btnPosions[2];
        }
        
        // Cleared on every open so that an action left from an earlier use of this window cannot
        // fire on the next close.
        m_NewOnCloseAniEnd = null;
    }

    public void OcClick_Close()
    {
        CloseWindow();
    }
    
    public void OnClick_Done()
    {
        // Empty input is ignored and the window stays open, but whitespace-only text still passes.
        if (inputField.text == string.Empty)
        {
            return;
        }

        switch (m_State)
        {
            case ChangeNameState.UserName:
                ChangeUserName();
                break;
            case ChangeNameState.CatName:
                ChangeCatName();
                break;
        }
    }

    private void ChangeUserName()
    {
        var newName = inputField.text;
        var userInfo = DataManager.Instance.GetData<UserInfo>();
        // The request is sent only when server data is in use; the stored UserInfo's name_type
        // goes with the new name.
        if (!DataManager.Instance.IsUseLocalData)
        {
            var connection = new Connections();
            connection.RequestUserProfileUpDate(userInfo.name_type, newName,
                (result, error) =>
                {
                    // Both the error flag and the result must be good; on any failure the window
                    // stays open with the typed text.
                    if (!error && result)
                    {
                        m_OnChangeName(newName);
                        m_NewOnCloseAniEnd = () =>
                        {
                            var para = new ToChangeNameDoneWindowPara(newName);
                            MapUIManager.Instance.Open<MapChangeNameDoneWindow>(para);
                        };
                        CloseWindow();
                    }
                });
        }
    }

    private void ChangeCatName()
    {
        // 0 is the ToChangeNameWindowPara default, meaning no cat was given, so the rename is
        // refused.
        if (m_CatID == 0)
        {
            Debug.LogError("No Cat ID!");
            return;
        }

        var newName = inputField.text;
        if (!DataManager.Instance.IsUseLocalData)
        {
            var connection = new Connections();
            connection.RequestCharacterRename(m_CatID, newName,
                (result, error) =>
                {
                    if (!error && result)
                    {
                        m_OnChangeName(newName);
                        m_NewOnCloseAniEnd = () =>
                        {
                            var para = new ToTextWindowPara(TITLE_IN_COMMON, TEXT_IN_COMMON, TextWindowType.ButtonOK, null);
                            MapUIManager.Instance.Open<TextWindow>(para);
                        };
                        CloseWindow();
                    }
                });
        }
    }

    /// <summary>
    /// Fills the input with the name of the MasterCharacter whose id matches m_CatID; nothing is
    /// sent until Done is pressed.
    /// </summary>
    public void OnClick_Default()
    {
        var mCat = DataManager.Instance.GetDataFromList<MasterCharacter>(_mst => _mst.id == m_CatID);
        if (mCat == null)
        {
            Debug.LogError("No Data!");
            return;
        }

        inputField.text = mCat.name;
    }

    /// <summary>
    /// Runs the stored follow-up before the base close handling.
    /// </summary>
    public override void OnCloseAniEnd()
    {
        m_NewOnCloseAniEnd?.Invoke();
        base.OnCloseAniEnd();
    }
}

public class ToChangeNameWindowPara : WindowParameter
{
    public ChangeNameState State;
    public StringParameterDel OnChangeName;
    public int CatID;

    /// <summary>
    /// catId defaults to 0, which user-name changes never read but ChangeCatName rejects;
    /// OnChangeName is not set here.
    /// </summary>
    public ToChangeNameWindowPara(ChangeNameState state, int catId = 0)
    {
        State = state;
        CatID = catId;
    }
}
