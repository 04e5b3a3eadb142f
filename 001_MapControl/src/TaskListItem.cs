using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One task row; subclasses fill the row for their task category in SetupUI. A tap hands the task
/// to the list's click handler.
/// </summary>
public class TaskListItem : MonoBehaviour
{
	[SerializeField] protected Image m_TaskIcon;
	[SerializeField] protected Text m_TaskName;

	protected TaskListData m_Data;
	protected ParameterDel<TaskListData> m_OnClick;

	public void Setup( TaskListData data, ParameterDel<TaskListData> onClick )
	{
		m_Data = data;
		m_OnClick = onClick;
		SetupUI();
	}

	protected virtual void SetupUI()
	{
		m_TaskName.text = m_Data.title;
	}

	public void OnClick_Item()
	{
		if( m_OnClick != null )
			m_OnClick( m_Data );
	}
}
