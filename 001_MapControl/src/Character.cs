using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// A character walking on the map (the player or a cat) through its NavMeshAgent; a tap on it is
/// passed to OnClickEvent.
/// </summary>
[RequireComponent(typeof(NavMeshAgent))]
public class Character : MonoBehaviour {

    public delegate void OnClickDel(Character c);
    public OnClickDel OnClickEvent;

    /// <summary>
    /// MasterCharacter id of a cat; 0 for the player.
    /// </summary>
    public int ID { get; private set; }

    private NavMeshAgent agent;

    public void Init(int id)
    {
        ID = id;
        agent = GetComponent<NavMeshAgent>();
    }

    /// <summary>
    /// Puts the character at once at worldPos, dropping any walk.
    /// </summary>
    public void SetPos(Vector3 worldPos)
    {
        agent.Warp(worldPos);
    }

    public void MoveTo(Vector3 worldPos)
    {
        agent.SetDestination(worldPos);
    }

    private void OnMouseUpAsButton()
    {
        if (THelper.IsPointerOverGameObject())
        {
            return;
        }
        if (OnClickEvent != null)
        {
            OnClickEvent(this);
        }
    }
}
