/*
 * Forwards trigger contacts on this GameObject's Collider to callbacks. Init must run first,
 * because it caches the Collider and disables it. SetTrigger and SetTriggerOnce then arm or disarm
 * that collider and set a persistent or single-use callback. Contacts from excluded GameObject
 * instance IDs are ignored.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 发送碰撞信号；
/// 1. 由于使用了OnTriggerEnter进行用户数据传输，所以目前仅可设置一个监听器；要使用不传参的事件，可以只使用onEnterEvent或onEnterEventOnce中的一个，另一个传null即可
/// 2. onEnterEvent和onEnterEventOnce；当前者知道事件只有一个时，以及事件部分需要放到非Update生命周期中时，使用onEnterEventOnce；否则使用onEnterEvent
/// </summary>
public class TriggerEventSender : MonoBehaviour
{
    private Collider triggerCollider;
    private OnTriggerEnterDel onEnterEvent;
    private OnTriggerEnterDel onEnterEventOnce;
    /// <summary>
    /// The dictionary is used as a set. Only key presence is checked, so repeated IDs simply
    /// overwrite each other.
    /// </summary>
    public Dictionary<int, int> ExcludeInstanceID = new Dictionary<int, int>();

    public void Init(params int[] _excludeInstanceID)
    {
        triggerCollider = this.gameObject.GetComponent<Collider>();
        triggerCollider.enabled = false;
        if (_excludeInstanceID != null)
        {
            foreach (var instanceID in _excludeInstanceID)
            {
                ExcludeInstanceID[instanceID] = 1;
            }
        }
    }

    /// <summary>
    /// 在下一次碰撞中设置；用于定点调用或者事件调用
    /// </summary>
    /// <param name="onEnterEvent"></param>
    public void SetTrigger(bool isOn, OnTriggerEnterDel onEnterEvent = null)
    {
        // Each call replaces the callback, even with null. Because both setters share one
        // collider, disarming through either one stops both callbacks from firing.
        this.onEnterEvent = onEnterEvent;
        this.triggerCollider.enabled = isOn;
        if (!this.triggerCollider.enabled)
        {
            this.onEnterEvent = null;
        }
    }

    /// <summary>
    /// 在下n次碰撞中设置；用于事件调用
    /// </summary>
    /// <param name="onEnterEventOnce"></param>
    public void SetTriggerOnce(bool isOn, OnTriggerEnterDel onEnterEventOnce = null)
    {
        this.onEnterEventOnce = onEnterEventOnce;
        this.triggerCollider.enabled = isOn;
        if (!this.triggerCollider.enabled)
        {
            this.onEnterEventOnce = null;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other == null)
        {
            return;
        }
        if (ExcludeInstanceID.ContainsKey(other.gameObject.GetInstanceID()))
        {
            return;
        }
        // When both callbacks are set, the persistent one fires first.
        if (this.onEnterEvent != null)
        {
            this.onEnterEvent(other, this);
        }
        if (this.onEnterEventOnce != null)
        {
            this.onEnterEventOnce(other, this);
            // Only the single-use callback is cleared. The collider stays enabled, so onEnterEvent
            // keeps firing on later contacts.
            onEnterEventOnce = null;
        }
    }
}
