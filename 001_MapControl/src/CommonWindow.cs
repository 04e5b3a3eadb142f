/*
 * Simple popup window. When it opens, the parameter is read as a CommonWPara, which sets the title
 * and message texts and the type. SetupPopupType then shows the alert group or the confirm group,
 * never both. OK, YES and NO all just close the window, so any result handling has to come from
 * elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommonWindow : WindowBase {

	public enum Type
	{
		ALERT,
		CONFIRM,
	}

	private Type m_Type = Type.ALERT;	

	//ポップアップ上部のタイトル
	[SerializeField]
	private Text m_TitleLable;		
	//ポップアップ内容
	[SerializeField]
	private Text m_MessageLabel;	

	//アラート表示オブジェクト
	[SerializeField]
	private GameObject m_Alert;
	//コンフォーム表示オブジェクト
	[SerializeField]
	private GameObject m_Confirm;

	private CommonWPara m_Param;

	protected override void OnOpenBeforeAni (WindowParameter p)
	{
		// The parameter must be a CommonWPara; the lines below read it without a null check.
		this.m_Param = p as CommonWPara;

		var title = m_Param.Title;
		this.m_TitleLable.text = title;

		var message = m_Param.Message;
		this.m_MessageLabel.text = message;

		this.m_Type = m_Param.CType;

		this.SetupPopupType();
	}

	/// <summary>
	/// アラート/コンフォームの表示設定
	/// </summary>
	private void SetupPopupType()
	{
		switch (m_Type)
		{
			case Type.ALERT:
				this.m_Alert.SetActive(true);
				this.m_Confirm.SetActive(false);
				break;
			case Type.CONFIRM:
				this.m_Alert.SetActive(false);
				this.m_Confirm.SetActive(true);
				break;
		}
	}	

	/// <summary>
	/// okボタンクリック
	/// </summary>
	public void OnOK()
	{
		this.CloseWindow();
	}

	/// <summary>
	/// yesボタンクリック
	/// </summary>
	public void OnYES()
	{
		this.CloseWindow();
	}

	/// <summary>
	/// noボタンクリック
	/// </summary>
	public void OnNO()
	{
		this.CloseWindow();
	}
}
