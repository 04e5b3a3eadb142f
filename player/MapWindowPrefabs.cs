using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// What the map's windows (menu, options, profile, cats, collections, tasks, stage window) hold beyond
    /// their placeholders, as the prefab files would: the children and lists their scripts look up, and the
    /// sliders' calls.
    /// </summary>
    public static class MapWindowPrefabs
    {
        public static void Register()
        {
            foreach (string name in new[] { "MapMenuWindow", "MapOptionWindow", "MapProfileWindow", "MapChangeNameWindow", "MapChangeNameDoneWindow",
                "MapCatInfoWindow", "CatGuideWindow", "CatGoodsWindow", "CatGoodsConfirmWindow", "MapCatDetailWindow", "CollectionWindow",
                "CollectionDetailWindow", "MapTaskWindow", "MapStarShortageWindow", "ItemPurchaseWindow", "MapStartAdventureWindow",
                "MapSupportWindow", "MapCerberusWindow", "MapStageWindiow" })
            {
                Prefabs.Builders[name] = go => Build(go);
            }
        }

        static void Build(GameObject go)
        {
            switch (go.GetComponent<WindowBase>())
            {
                case MapMenuWindow menu:
                    // The entries, each a button calling OnClick_<entry>; the paid one is hidden in a build for store review.
                    foreach (string entry in new[] { "Event", "Collection", "Profile", "Friend", "Vip", "Option", "Support", "Title", "PlayStore", "Review" })
                    {
                        Scenes.Child(go.transform, "btn" + entry).AddComponent<Button>();
                    }
                    WindowPrefabs.Field<List<GameObject>>(menu, "objsSubmit").Add(go.transform.Find("btnVip").gameObject);
                    break;
                case MapOptionWindow option:
                    foreach (string volume in new[] { "BGM", "SE", "Voice" })
                    {
                        SliderCall call = go.AddComponent<SliderCall>();
                        call.slider = go.transform.Find("m_" + volume).GetComponent<Slider>();
                        call.target = option;
                        call.method = "On" + volume + "Change";
                    }
                    break;
                case MapChangeNameWindow name:
                    WindowPrefabs.Field<List<GameObject>>(name, "objButtons").Add(Button(go.transform, "btnDone"));
                    WindowPrefabs.Field<List<GameObject>>(name, "objButtons").Add(Button(go.transform, "btnDefault"));
                    break;
                case CatGoodsConfirmWindow confirm:
                    // The label sits on the buy button, which the window greys out once bought.
                    go.transform.Find("txtButton").SetParent(Button(go.transform, "btnBuy").transform, false);
                    break;
                case MapCatDetailWindow detail:
                    // The owned cat's part and the unowned cat's part; the level, gauge and try-get labels.
                    GameObject owned = Scenes.Child(go.transform, "owned"), unowned = Scenes.Child(go.transform, "unowned");
                    WindowPrefabs.Field<List<GameObject>>(detail, "UIGroup").Add(owned);
                    WindowPrefabs.Field<List<GameObject>>(detail, "UIGroup").Add(unowned);
                    Move(go, owned, "txtLevel", "gaugeExp", "iconTreasure", "btnReturn");
                    Move(go, go.transform.Find("owned/btnReturn").gameObject, "txtCost", "txtReturnTime");
                    Move(go, unowned, "txtCondition", "btnTryGet");
                    Move(go, go.transform.Find("objButtonChangeName").gameObject, "btnChangeName");
                    Move(go, Scenes.Child(owned.transform, "profile"), "txtProfile");
                    Scenes.Child(go.transform.Find("owned/txtLevel"), "MaxLv").AddComponent<Text>();
                    Scenes.Child(go.transform.Find("owned/gaugeExp"), "Text").AddComponent<Text>();
                    Scenes.Child(go.transform.Find("unowned/btnTryGet"), "Text").AddComponent<Text>();
                    break;
                case CollectionDetailWindow collectionDetail:
                    Move(go, go.transform.Find("btnSet").gameObject, "txtBtnSet");
                    break;
                case CollectionWindow collection:
                    WindowPrefabs.Field<List<Button>>(collection, "btnsSwith").Add(Button(go.transform, "btnBatch").GetComponent<Button>());
                    WindowPrefabs.Field<List<Button>>(collection, "btnsSwith").Add(Button(go.transform, "btnTreasure").GetComponent<Button>());
                    break;
                case MapTaskWindow task:
                    GameObject iconNew = Scenes.Child(go.GetComponentInChildren<MainTaskListItem>(true).transform.Find("m_TaskIcon"), "iconNew");
                    iconNew.AddComponent<Image>();
                    break;
                case MapStageWindiow stage:
                    StageWindow(go, stage);
                    break;
                case MapCerberusWindow _:
                    // The review prompt's choices: OnReview, OnSkip, OnCancel.
                    foreach (string choice in new[] { "btnReview", "btnSkip", "btnCancel" }) Button(go.transform, choice);
                    break;
            }
        }

        /// <summary>The goal marks by difficulty, the three item buttons (colour bomb, line bomb, hammer, as
        /// tutorials 10, 11 and 12 go) each with its count, its selected mark (not drawn until picked) and the
        /// key shown while it is locked, and the missions view the window copies.</summary>
        static void StageWindow(GameObject go, MapStageWindiow stage)
        {
            WindowPrefabs.Field<List<GameObject>>(stage, "objsForDifficulty").Add(Scenes.Child(go.transform, "goalEasy"));
            WindowPrefabs.Field<List<GameObject>>(stage, "objsForDifficulty").Add(Scenes.Child(go.transform, "goalDifficult"));
            string[][] items = { new[] { "btnColorBomb", "selectColorBomb", "item1Count" }, new[] { "btnLineBomb", "selectAreaBomb", "item2Count" },
                new[] { "btnHammer", "selectHammer", "item3Count" } };
            foreach (string[] item in items)
            {
                GameObject button = Button(go.transform, item[0]);
                Move(go, button, item[1], item[2]);
                button.transform.Find(item[1]).GetComponent<Image>().enabled = false;
                Scenes.Child(button.transform, "objKey").SetActive(false);
                WindowPrefabs.Field<List<Button>>(stage, "btnItems").Add(button.GetComponent<Button>());
            }
            Scenes.Set(stage, "ClearMissionViewPrefab", Resources.Load<GameObject>("UI/ClearMissionView"));
            Object.DestroyImmediate(go.transform.Find("ClearMissionViewPrefab").gameObject);
        }

        /// <summary>A scrolling list as its prefab lays it out: rows 100 high from the top of the list's area,
        /// which shows a page of rows and takes the touches (a drag scrolls it).</summary>
        public static void ScrollingList(EndlessList list)
        {
            ((RectTransform)WindowPrefabs.Field<GameObject>(list, "itemPrefab").transform).sizeDelta = new Vector2(560f, 100f);
            RectTransform area = (RectTransform)list.transform;
            area.pivot = new Vector2(0.5f, 1f);
            area.sizeDelta = new Vector2(560f, list.onePageCount * 100f);
            list.gameObject.AddComponent<Image>();
        }

        static GameObject Button(Transform parent, string name)
        {
            GameObject button = Scenes.Child(parent, name);
            button.AddComponent<Button>();
            return button;
        }

        /// <summary>Puts the named children of the window under another of its objects.</summary>
        static void Move(GameObject go, GameObject to, params string[] names)
        {
            foreach (string name in names) go.transform.Find(name).SetParent(to.transform, false);
        }
    }

    /// <summary>A slider's call as a prefab file keeps it: moving the slider calls the method of the target
    /// with the new value.</summary>
    public sealed class SliderCall : MonoBehaviour
    {
        public Slider slider;
        public MonoBehaviour target;
        public string method;

        void Awake()
        {
            MethodInfo call = target.GetType().GetMethod(method);
            slider.onValueChanged.AddListener(value => call.Invoke(target, new object[] { value }));
        }
    }
}
