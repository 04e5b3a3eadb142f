/*
 * Composes a message to one user, or to no named recipient, and sends it through the server unless
 * local data is in use. The caller's ToWriteMailWindowPara supplies the recipient and an action to
 * run after the close animation. The close and back buttons clear that action, so it runs only
 * after a send has succeeded or in local mode. An auto button fills the field with a random sample
 * message.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapWriteMailWindow : WindowBase
{

	[SerializeField]
	Text txtToUserName;

	[SerializeField]
	InputField fieldContents;

	[SerializeField]
	Text txtError;

	protected NoParameterDel m_NewOnCloseAniEnd;

	protected int m_ToUserID;

	private const string TEXT_TO_USER_NAME = "宛先:{0}";
	private const string TEXT_NO_TO_USER = "宛先:なし";

	private const string TEXT_ERROR1 = "禁止文言が含まれています";
	private const string TEXT_ERROR2 = "メッセージを入力してください";

	protected override void OnOpenBeforeAni (WindowParameter p)
	{
		base.OnOpenBeforeAni (p);

		// The parameter must be a ToWriteMailWindowPara; para is used without a null check.
		var para = p as ToWriteMailWindowPara;

		txtError.gameObject.SetActive (false);

		m_NewOnCloseAniEnd = para.NewOnCloseAniEnd;

		// A recipient needs both a name that is not empty and a non-zero ID; otherwise the header
		// shows no recipient and m_ToUserID is not set here.
		if (para.ToUserName != string.Empty && para.ToUserID != 0) {
			txtToUserName.text = string.Format (TEXT_TO_USER_NAME, para.ToUserName);
			m_ToUserID = para.ToUserID;
		} else {
			txtToUserName.text = TEXT_NO_TO_USER;
		}
	}

	public void OnClick_Close ()
	{
		m_NewOnCloseAniEnd = null;

		CloseWindow ();
	}

	public void OnClick_Send(){
		// 送信条件のチェック
		// ・空じゃない？
		if (fieldContents.text == string.Empty) {
			txtError.gameObject.SetActive(true);
			txtError.text = TEXT_ERROR2;
			return;
		}

		txtError.gameObject.SetActive(false);

		// メール送信API
		if (!SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IsUseLocalData) {

			Connections connection = new Connections ();

			// On failure or error the window stays open and the typed text is kept.
			connection.RequestMessageSend (fieldContents.text, m_ToUserID, (result, isError) => {
				if (result && !isError) {
					CloseWindow ();
				}
						
			});
		} else {
			CloseWindow ();
		}
	}

	public void OnClick_Automatic(){
		List<string> data = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetDataList<MasterBottleMessageSample> () [0].master_bottle_message_sample;

		// Random.Range with ints excludes the upper bound, so it picks an index from 0 to Count-1;
		// the sample list needs at least one entry.
		int num = Random.Range (0, data.Count);
		fieldContents.text = data [num];
	}

	public override void OnCloseAniEnd ()
	{
		// The queued action runs before the base close handling.
		if (m_NewOnCloseAniEnd != null) {
			m_NewOnCloseAniEnd ();
		}

		base.OnCloseAniEnd ();
	}

	public override void OnClickBackButton ()
	{
		// The queued action is cleared first, so backing out never triggers it.
		OnClick_Close ();
		base.OnClickBackButton ();
	}
}

public class ToWriteMailWindowPara : WindowParameter
{
	public string ToUserName;
	public int ToUserID;
	public NoParameterDel NewOnCloseAniEnd;

	/// <summary>
	/// Neither constructor sets NewOnCloseAniEnd; callers assign that field directly.
	/// </summary>
	public ToWriteMailWindowPara ()
	{
	}

	/// <summary>
	/// A call with no arguments picks the parameterless constructor, which leaves ToUserName null;
	/// the window still shows no recipient because ToUserID is 0.
	/// </summary>
	public ToWriteMailWindowPara (string name = "", int toUserId = 0)
	{
		ToUserName = name;
		ToUserID = toUserId;
	}
}
