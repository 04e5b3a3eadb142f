// Stand-in for the native (Java) side of the Android billing plug-in, the class the game's
// AltaviaAndroidBillingManager creates through UnityEngine.AndroidJavaObject. A store that answers unpaid:
// it knows every product the game asks about, but a purchase goes through only while a test sets
// PurchasesGoThrough; otherwise it answers "cancelled" (-1005). Replies go back as the plug-in's do, by
// UnitySendMessage (GameObject.Find(name).SendMessage) to the object named at init, on a later frame.
// A purchase's JSON is signed with the store's own key, whose public half the start hands to the server stand-in.
// The start program (or a test) calls Register() to make the class known to the Android bridge.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using SdkStandIns;
using UnityEngine;
using UnityEngine.StandIn;

namespace AndroidBilling
{
    public sealed class NativeBillingUtil : IJavaObject
    {
        public const string JavaClassName = "jp.co.bririrel.billing.AndroidNativeBillingUtil";

        /// <summary>Set by a test alone: while false no purchase goes through.</summary>
        public static bool PurchasesGoThrough;

        /// <summary>The store account: purchases made and not yet consumed, by product id (kept across app starts).</summary>
        static readonly Dictionary<string, Dictionary<string, object>> owned = new Dictionary<string, Dictionary<string, object>>();
        static int orders;
        /// <summary>The store's signing key: Google Play signs each purchase's JSON with the app's private key and gives
        /// the developer's server the public half. This store makes its own for each run.</summary>
        static readonly RSA key = RSA.Create(2048);

        /// <summary>The public key (base64 X.509, as the Play Console shows it) that the server checks receipts with.</summary>
        public static string PublicKey
        {
            get { return Convert.ToBase64String(key.ExportSubjectPublicKeyInfo()); }
        }

        string receiver;

        public static void Register()
        {
            JavaClasses.Registered[JavaClassName] = args => new NativeBillingUtil();
        }

        public object Call(string methodName, object[] args)
        {
            switch (methodName)
            {
                case "passUnityActivity":
                case "setDebug":
                    return null;
                case "init":
                    // A second init answers empty: the billing client already exists.
                    string reply = receiver == null ? Reply(0, "OK", null, null) : string.Empty;
                    receiver = (string)args[1];
                    Send("onInitResult", reply);
                    return null;
                case "getItemInformation":
                    return Reply(0, "OK", Inventory((string)args[0]), null);
                case "getItemInformationAsync":
                    Send("onGetItemInformationAsyncResult", Reply(0, "OK", Inventory((string)args[0]), null));
                    return null;
                case "itemPurchase":
                    Send("onItemPurchaseResult", Buy((string)args[0], (string)args[1]));
                    return null;
                case "consumeAsync":
                    Dictionary<string, object> purchase;
                    string id = (string)args[0];
                    if (owned.TryGetValue(id, out purchase)) owned.Remove(id);
                    Send("onConsumeAsyncResult", purchase == null ? Reply(8, "Item not owned", null, null) : Reply(0, "OK", null, purchase));
                    return null;
            }
            throw new MissingMethodException(JavaClassName, methodName);
        }

        string Buy(string id, string payload)
        {
            if (!PurchasesGoThrough) return Reply(-1005, "User canceled", null, null);
            if (owned.ContainsKey(id)) return Reply(7, "Item Already Owned", null, null);

            string orderId = "GPA.0000-0000-0000-" + (++orders).ToString("D5");
            long time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            string token = Guid.NewGuid().ToString("N");
            string originalJson = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "orderId", orderId }, { "packageName", Application.identifier }, { "productId", id },
                { "purchaseTime", time }, { "purchaseState", 0 }, { "developerPayload", payload }, { "purchaseToken", token },
            });
            Dictionary<string, object> purchase = new Dictionary<string, object>
            {
                { "mItemType", "inapp" }, { "mOrderId", orderId }, { "mSku", id }, { "mPurchaseTime", time },
                { "mDeveloperPayload", payload }, { "mToken", token }, { "mOriginalJson", originalJson },
                { "mSignature", Convert.ToBase64String(key.SignData(Encoding.UTF8.GetBytes(originalJson), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1)) },
            };
            owned[id] = purchase;
            return Reply(0, "OK", null, purchase);
        }

        /// <summary>Details of each asked product (the store sells what the game's catalogue lists) and the owned ones.</summary>
        static Dictionary<string, object> Inventory(string jsonIds)
        {
            Dictionary<string, object> skus = new Dictionary<string, object>();
            Dictionary<string, object> purchases = new Dictionary<string, object>();
            foreach (string id in JsonSerializer.Deserialize<List<string>>(jsonIds))
            {
                Dictionary<string, object> sku = new Dictionary<string, object>
                {
                    { "mItemType", "inapp" }, { "mSku", id }, { "mType", "inapp" }, { "mPrice", string.Empty },
                    { "mTitle", id }, { "mDescription", string.Empty },
                };
                sku["mJson"] = JsonSerializer.Serialize(sku);
                skus[id] = sku;
                if (owned.ContainsKey(id)) purchases[id] = owned[id];
            }
            return new Dictionary<string, object> { { "mSkuMap", skus }, { "mPurchaseMap", purchases } };
        }

        static string Reply(int response, string message, Dictionary<string, object> inventory, Dictionary<string, object> purchase)
        {
            Dictionary<string, object> reply = new Dictionary<string, object>
            {
                { "result", new Dictionary<string, object> { { "mResponse", response }, { "mMessage", message } } },
            };
            if (inventory != null) reply["inventory"] = inventory;
            if (purchase != null) reply["purchase"] = purchase;
            return JsonSerializer.Serialize(reply);
        }

        void Send(string method, string reply)
        {
            string target = receiver;
            SdkClock.NextFrame(() =>
            {
                GameObject go = GameObject.Find(target);
                if (go != null) go.SendMessage(method, reply);
            });
        }
    }
}
