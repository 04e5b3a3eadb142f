using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// What the shop windows' prefabs hold beyond their placeholders, as the prefab files would: the coin
    /// shop's pack rows and coin pictures. And the SDK set-up scripts and debug tools as their scenes hold them.
    /// </summary>
    public static class ShopPrefabs
    {
        /// <summary>The coin pictures by pack credit: the server's packs (100, 500, 1000, 3000; the first-purchase
        /// pack 500 + 500 is 1000).</summary>
        static readonly int[] CoinValues = { 100, 500, 1000, 3000 };

        public static void Register()
        {
            Prefabs.Builders["MapBuyCoinsWindow"] = BuyCoinsWindow;
        }

        /// <summary>Five pack rows (each a background image with its row script), the normal and
        /// the sale background, and a coin picture for each pack credit.</summary>
        static void BuyCoinsWindow(GameObject go)
        {
            MapBuyCoinsWindow window = go.GetComponent<MapBuyCoinsWindow>();
            List<ItemBuyCoin> rows = WindowPrefabs.Field<List<ItemBuyCoin>>(window, "ItemsPayment");
            for (int i = 1; i <= 5; i++)
            {
                GameObject row = Scenes.Child(go.transform, "Item" + i);
                row.AddComponent<Image>();
                ItemBuyCoin item = row.AddComponent<ItemBuyCoin>();
                // The sale text sits on its badge, which the row shows or hides.
                Scenes.Set(item, "txtSale", Scenes.Child(Scenes.Child(row.transform, "Sale").transform, "txtSale").AddComponent<Text>());
                Prefabs.Fill(item);
                rows.Add(item);
            }
            List<Sprite> backs = WindowPrefabs.Field<List<Sprite>>(window, "spriteItemBG");
            backs.Add((Sprite)Prefabs.Placeholder(typeof(Sprite), "bg_normal"));
            backs.Add((Sprite)Prefabs.Placeholder(typeof(Sprite), "bg_sale"));
            IList coins = WindowPrefabs.Field<IList>(window, "dataCoinItem");
            Type data = coins.GetType().GetGenericArguments()[0];
            foreach (int value in CoinValues)
            {
                object coin = Activator.CreateInstance(data, true);
                data.GetField("name").SetValue(coin, "coin" + value);
                data.GetField("value").SetValue(coin, value);
                data.GetField("pict").SetValue(coin, Prefabs.Placeholder(typeof(Sprite), "coin" + value));
                coins.Add(coin);
            }
        }

        /// <summary>The boot scene's SDK set-up (crash reports, push) and debug tools (the test switch, the
        /// message overlay).</summary>
        public static void BootTools()
        {
            Scenes.Place<SmartBeat.SmartBeatBehaviour>("SmartBeat");
            Scenes.Place<GrowthPushInit>("GrowthPush");
            Scenes.Place<DTools>("DTools");
            Scenes.Place<WWTester>("WWTester");
        }

        /// <summary>The cats shown while the game installs its data: a tap on the cat (or the end of its
        /// animation) shows the next one.</summary>
        public static void InstallProfile()
        {
            InstallProfile profile = Scenes.Place<InstallProfile>("InstallProfile");
            profile.gameObject.AddComponent<Animator>();
            profile.gameObject.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
            string[,] cats = { { "シロ", "はじめまして！\\nシロだよ" }, { "クロ", "クロです。\\nよろしくね" }, { "ミケ", "ミケだにゃ" } };
            List<InstallProfile.Data> datas = WindowPrefabs.Field<List<InstallProfile.Data>>(profile, "datas");
            for (int i = 0; i < cats.GetLength(0); i++)
            {
                datas.Add(new InstallProfile.Data { Name = cats[i, 0], Text = cats[i, 1], CatSprite = (Sprite)Prefabs.Placeholder(typeof(Sprite), "cat" + (i + 1)) });
            }
        }

        /// <summary>The debug purchase screen: its Init button (a button with its label), wired to Init, and the
        /// store's products (the server's coin packs and VIP tickets).</summary>
        public static void PurchaseTest()
        {
            GameObject screen = new GameObject("PurchaseTest");
            screen.SetActive(false);
            PurchaseTest test = screen.AddComponent<PurchaseTest>();
            test.InitButton = Scenes.Child(Scenes.Child(screen.transform, "Buttons").transform, "Init").AddComponent<Button>();
            Scenes.Child(test.InitButton.transform, "Text").AddComponent<Text>().text = "Init";
            test.InitButton.onClick.AddListener(test.Init);
            test.Setting = ScriptableObject.CreateInstance<PurchaseSettings>();
            test.Setting.TypeOfPurchase = PurchaseSettings.PurchaseType.PRODUCTION;
            test.Setting.AndroidProductIds = new List<string> { "android_coin_100", "android_coin_500", "android_coin_1000", "android_coin_3000", "android_coin_first", "android_vip_7", "android_vip_30" };
            screen.SetActive(true);
        }
    }
}
