/// <summary>
/// Task category as the server sends it.
/// </summary>
public enum TaskType
{
	MainTask = 1,
	CatTask = 2,
	Advertisement = 3,
}

/// <summary>
/// The tutorial's first task is a main task: starting it completes tutorial 4 (Connections.RequestTaskStart).
/// </summary>
public enum TaskCategory
{
	KIND_TUTORIAL = 1,
}

public class TaskCategoryDefine
{
	public enum CATEGORY
	{
		MAIN = 1,
		SUDDEN = 2,
	}
}
