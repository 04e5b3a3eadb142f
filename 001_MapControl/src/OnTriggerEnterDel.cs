using UnityEngine;

/// <summary>
/// A collider entered the trigger of sender (TriggerEventSender).
/// </summary>
public delegate void OnTriggerEnterDel(Collider other, TriggerEventSender sender);
