using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bubble on the map HUD with the name of the cat the player tapped on the map; it hides itself
/// after showTime seconds, or shows the next cat tapped meanwhile.
/// </summary>
public class CatTouchTips : MonoBehaviour
{
    [SerializeField] private Text txtName;
    [SerializeField] private float showTime = 2f;

    private int timerID = -1;

    public void Init()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the name the player's cat has (map cats are owned ones, CharaManager).
    /// </summary>
    public void Show(Character cat)
    {
        txtName.text = DataManager.Instance.GetDataFromList<CharacterList>((c) => c.master_id == cat.ID).name;
        gameObject.SetActive(true);

        AutoTimer.Instance.DeleteMethod(timerID);
        timerID = AutoTimer.Instance.AddDelay(showTime, () =>
        {
            if (this != null)
            {
                gameObject.SetActive(false);
            }
        });
    }
}
