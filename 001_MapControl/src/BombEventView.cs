using UnityEngine;

/// <summary>
/// Bomb counter of the small event on the HUD, shown only when the stage was started during that
/// event; the last bonus stops its counting.
/// </summary>
public class BombEventView : MonoBehaviour
{
    public bool IsStopStatistics { get; set; }

    public void Init(bool isBombEvent)
    {
        IsStopStatistics = false;
        gameObject.SetActive(isBombEvent);
    }
}
