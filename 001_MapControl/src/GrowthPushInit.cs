/*
 * On Awake, initializes Growth Push for the production environment and then requests a device
 * token with the sender id.
 */
using UnityEngine;
using System;

public class GrowthPushInit : MonoBehaviour
{
  private bool tokenSent;
  private string APP_ID = "YOUR_GROWTHPUSH_APP_ID";
  private string CREDENTIAL_ID = "YOUR_GROWTHPUSH_CREDENTIAL_ID";
  private string SENDER_ID = "YOUR_SENDER_ID";

  void Awake()
  {
    // Growth Pushの初期化を行います。
    GrowthPush.GetInstance().Initialize(
        APP_ID
        , CREDENTIAL_ID
        , GrowthPush.Environment.Production
      );
    GrowthPush.GetInstance().RequestDeviceToken(SENDER_ID);
  }

  void Update()
  {

  }
}
