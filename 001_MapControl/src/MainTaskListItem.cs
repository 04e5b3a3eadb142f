/*
 * Fills a main task row with the player's character icon, task title and star cost, and toggles a
 * child marker for new tasks.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainTaskListItem : TaskListItem {
	[SerializeField] protected Text m_numStar;

	private const string NAME_ICON_NEW = "iconNew";

	protected override void SetupUI() {
		// Only category 1 is handled; other tasks log an error and leave the row unfilled.
		if( m_Data.category != 1) {
			Debug.LogError("This is not Main Task!");
			return;
		}

		ResourcesLoader.Instance.LoadCharaIconSprite( m_TaskIcon, DataManager.Instance.GetData<UserInfo>().Sex);
		m_TaskName.text = m_Data.title;
        m_numStar.text = m_Data.cost.ToString();
	}

    public void SetupIconNew( bool isNewTask) {
        // Looks up the child named iconNew under the task icon; without it nothing changes.
        Transform ngt = m_TaskIcon.transform.Find(NAME_ICON_NEW);
        if (ngt == null) {
            Debug.LogError("Miss Getting Item!");
            return;
        }
        GameObject ngo = ngt.gameObject;

        ngo.SetActive(isNewTask);
    }
}
