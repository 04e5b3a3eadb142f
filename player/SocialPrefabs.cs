using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// What the social windows' prefabs hold beyond their placeholders, as the prefab files would: the row
    /// templates of their scrolling lists (a row script on the template), the lists of buttons, texts and
    /// medals their scripts index, and the bottle mail's note once answered.
    /// </summary>
    public static class SocialPrefabs
    {
        public static void Register()
        {
            Prefabs.Builders["FriendMainWindow"] = go =>
            {
                FriendMainWindow window = go.GetComponent<FriendMainWindow>();
                Row<FriendMainListItem>(window, "endlessList");
                Children<Text>(window, "txtSNSButons", "txtFacebook", "txtTwitter");
            };
            Prefabs.Builders["FriendHeartRelatedWindow"] = go => Row<FriendListItem>(go.GetComponent<FriendHeartRelatedWindow>(), "endlessList");
            Prefabs.Builders["MapBottleMailWindow"] = go => go.transform.Find("txtDescription").GetComponent<Text>().text = "このメールには返事を送りました";
            Prefabs.Builders["MapPresentWindow"] = go =>
            {
                MapPresentWindow window = go.GetComponent<MapPresentWindow>();
                Row<PresentListItem>(window, "m_EndlessList");
                Children<Button>(window, "btnChangeState", "btnUnclaimed", "btnClaimed");
            };
            Prefabs.Builders["EventRankingWindow"] = go =>
            {
                RankingListItem row = Row<RankingListItem>(go.GetComponent<EventRankingWindow>(), "m_EndlessList");
                Children<GameObject>(row, "objsMedal", "medal1", "medal2", "medal3");
            };
        }

        /// <summary>The row script on the list's template, its own references filled.</summary>
        static T Row<T>(Component window, string listField) where T : EndlessListItem
        {
            EndlessList list = WindowPrefabs.Field<EndlessList>(window, listField);
            MapWindowPrefabs.ScrollingList(list);
            T row = WindowPrefabs.Field<GameObject>(list, "itemPrefab").AddComponent<T>();
            Prefabs.Fill(row);
            return row;
        }

        /// <summary>Children of those names in the list the script indexes (components or objects).</summary>
        static void Children<T>(Component script, string listField, params string[] names) where T : Object
        {
            List<T> list = WindowPrefabs.Field<List<T>>(script, listField);
            foreach (string name in names)
            {
                GameObject child = Scenes.Child(script.transform, name);
                list.Add(typeof(T) == typeof(GameObject) ? (T)(Object)child : (T)(Object)child.AddComponent(typeof(T)));
            }
        }
    }
}
