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
    /// shop's pack rows and coin pictures, and what the back key does to the shop windows.
    /// </summary>
    public static class ShopPrefabs
    {
        /// <summary>The coin pictures by pack credit: the server's packs (100, 500, 1000, 3000; the first-purchase
        /// pack 500 + 500 is 1000).</summary>
        static readonly int[] CoinValues = { 100, 500, 1000, 3000 };

        public static void Register()
        {
            Prefabs.Builders["MapBuyCoinsWindow"] = BuyCoinsWindow;
            foreach (string name in new[] { "MapVipWindow", "AgeConfirmWindow" })
            {
                Prefabs.Builders[name] = go => go.GetComponent<WindowBase>().actionByBackButton = ActionByBackButton.Close;
            }
        }

        /// <summary>Five pack rows (each a background image with its row script), the normal and
        /// the sale background, and a coin picture for each pack credit.</summary>
        static void BuyCoinsWindow(GameObject go)
        {
            MapBuyCoinsWindow window = go.GetComponent<MapBuyCoinsWindow>();
            window.actionByBackButton = ActionByBackButton.Close;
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
    }
}
