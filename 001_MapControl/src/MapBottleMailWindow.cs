/*
 * Shows the bottle message stored in DataManager and lets the player reply to a user's message or
 * send a new one. WriteMail records Send in m_Type and opens the write window, whose close-end
 * callback closes this window. When this window finishes closing, OnCloseAniEnd shows the bottle
 * confirmation dialog only if m_Type is Send, so Close resets m_Type to None first.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MapBottleMailWindow : WindowBase
{

    [SerializeField]
    private Text txtContents;

    [SerializeField]
    private Text txtFromUser;

    [SerializeField]
    private Text txtDescription;

    [SerializeField]
    private Button btnReply;

    [SerializeField]
    private Button btnSend;

    protected WriteMailType m_Type;
    protected MessageReceiveData m_Data;

    private const string TITLE_IN_COMMON="ボトルメール";
    private const string TEXT_IN_COMMON = "手紙を海に流したよ\n誰かに届くといいね";

    private const string PATH_BOTTLE = "Images/icons/UI_BottleLetter";

    protected enum WriteMailType{
        None,
        Send,
    }

    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        // The fields are filled before base.OnOpenBeforeAni is called.
        m_Data = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetData<MessageReceiveData>();
        txtContents.text = m_Data.message;
        txtFromUser.text = m_Data.from_user_name;
        // Reply is offered only for user messages not yet answered; once done_send is true, both
        // buttons hide and the description shows instead.
        btnReply.gameObject.SetActive(m_Data.Type == TypeMessage.User && m_Data.done_send == false);
        btnSend.gameObject.SetActive(m_Data.done_send == false);
        txtDescription.gameObject.SetActive(m_Data.done_send);
        base.OnOpenBeforeAni(p);
    }

    public void OnClick_Close(){
        m_Type = WriteMailType.None;
        CloseWindow();
    }

    public void OnClick_Reply(){
        if ( m_Data.Type != TypeMessage.User ){
            return;
        }

        WriteMail(m_Data.from_user_name, m_Data.from_user_id);
    }

    public void OnClick_Send()
    {
        WriteMail();
    }

    /// <summary>
    /// The defaults, an empty name and id 0, are used by OnClick_Send for a mail with no set
    /// recipient.
    /// </summary>
    private void WriteMail(string name="", int toUserID=0){
        m_Type = WriteMailType.Send;
        ToWriteMailWindowPara param = new ToWriteMailWindowPara(name, toUserID);
        // Set as the write window's NewOnCloseAniEnd, so this window closes after that one.
        param.NewOnCloseAniEnd = () =>
        {
            CloseWindow();
        };
        MapUIManager.Instance.Open<MapWriteMailWindow>(param);
    }

    public override void OnCloseAniEnd()
    {
        // Replying and sending both reach the Send case and get the same confirmation; None shows
        // nothing.
        switch (m_Type)
        {
            case WriteMailType.None:
                break;
            case WriteMailType.Send:
                ToTextAndPictWindowPara para = new ToTextAndPictWindowPara(TITLE_IN_COMMON, TEXT_IN_COMMON
                            , ResourcesLoader.Instance.LoadSprite(PATH_BOTTLE), TextWindowType.ButtonOK);
                MapUIManager.Instance.Open<TextAndPictWindow>(para);
                break;
            
        }
        base.OnCloseAniEnd();
    }
}
