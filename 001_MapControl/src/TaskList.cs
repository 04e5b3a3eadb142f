using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Task list: one row per cached task, the main task (category 1) on the MainTaskListItem template
/// with the "new" badge as Init says, other tasks on the plain row template. Each Setup replaces the
/// rows.
/// </summary>
public class TaskList : MonoBehaviour
{
	/// <summary>
	/// Row templates; they stay hidden and the rows are their copies under the same parent.
	/// </summary>
	[SerializeField] protected MainTaskListItem m_MainTaskItem;
	[SerializeField] protected TaskListItem m_TaskItem;

	protected List<TaskListItem> m_Items = new List<TaskListItem>();
	protected ParameterDel<TaskListData> m_OnClick;
	protected bool m_IsNew;

	public void Init( ParameterDel<TaskListData> onClick, bool isNew )
	{
		m_OnClick = onClick;
		m_IsNew = isNew;
	}

	public void Setup()
	{
		m_MainTaskItem.gameObject.SetActive( false );
		m_TaskItem.gameObject.SetActive( false );
		foreach( TaskListItem old in m_Items )
			Destroy( old.gameObject );
		m_Items.Clear();

		foreach( TaskListData data in DataManager.Instance.GetDataList<TaskListData>() )
		{
			TaskListItem template = data.Category == TaskType.MainTask ? m_MainTaskItem : m_TaskItem;
			TaskListItem item = Instantiate( template, template.transform.parent );
			item.gameObject.SetActive( true );
			item.Setup( data, m_OnClick );
			if( item is MainTaskListItem )
				( (MainTaskListItem)item ).SetupIconNew( m_IsNew );
			m_Items.Add( item );
		}
	}
}
