using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Live2D.Cubism.Core;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Utage;

namespace Player
{
    /// <summary>
    /// What the Map scene's prefabs and inspector values hold beyond the placeholders, as the prefab and
    /// scene files would: the parts the map's code reads.
    /// </summary>
    public static class MapPrefabs
    {
        public static void Register()
        {
            Prefabs.Builders["MapObj/*"] = MapObject;
            Prefabs.Builders["MapChara/*"] = MapCharacter;
            Prefabs.Builders["UI/ADVRoot"] = AdvRoot;
            Prefabs.Builders["MapMainWindow"] = MainWindow;
            Prefabs.Builders["MapLoginBonusWindow"] = LoginBonusWindow;
            Prefabs.Builders["PlayGameWindow"] = go =>
            {
                // The sign-in button's picture and its label, which the window sets to "ログイン" or "ログアウト".
                GameObject login = go.transform.Find("btnLogin").gameObject;
                login.AddComponent<Image>();
                Scenes.Child(login.transform, "Text").AddComponent<Text>().text = "ログイン";
            };
            Prefabs.Builders["TextAndSomePictsWindow"] = go =>
            {
                // The reward icon it copies: the item's picture and its count.
                GameObject icon = go.transform.Find("prefabIcon").gameObject;
                icon.AddComponent<Image>();
                Scenes.Child(icon.transform, "Value").AddComponent<Text>();
                icon.SetActive(false);
            };
            Prefabs.Builders["Live2D/*"] = go =>
            {
                go.AddComponent<Animator>();
                go.AddComponent<CubismModel>();
            };
        }

        /// <summary>A map object: its animator, a collider to tap, and the "skin" sprite.</summary>
        static void MapObject(GameObject go)
        {
            go.AddComponent<Animator>();
            go.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
            Scenes.Child(go.transform, "skin").AddComponent<SpriteRenderer>();
        }

        /// <summary>The player or a cat: a walker with a collider to tap and an animator that follows its speed.</summary>
        static void MapCharacter(GameObject go)
        {
            go.AddComponent<Character>();
            go.AddComponent<BoxCollider>();
            Prefabs.Fill(go.AddComponent<MotionHandler>());
        }

        /// <summary>The story set-up: the engine's starter under the name the ADV manager looks for.</summary>
        static void AdvRoot(GameObject go)
        {
            Scenes.Child(go.transform, "AdvEngine").AddComponent<AdvEngine>();
            Scenes.Child(go.transform, "AdvEngine Starter").AddComponent<AdvEngineStarter>();
        }

        /// <summary>The HUD: counters that start as numbers along the top edge, the stage number at the bottom
        /// (the map between them takes the touches), the present badge's text, the mail button's icon animator.</summary>
        static void MainWindow(GameObject go)
        {
            string[] labels = { "numHeart", "txtTimeHeart", "numCoin", "numStar", "txtStageID" };
            for (int i = 0; i < labels.Length; i++)
            {
                Text label = go.transform.Find(labels[i]).GetComponent<Text>();
                label.transform.localPosition = i < 4 ? new Vector3(-240f + 160f * i, 520f, 0f) : new Vector3(0f, -520f, 0f);
                if (i != 1 && i != 4) label.text = "0";
            }
            go.transform.Find("catTouchTips").localPosition = new Vector3(0f, 400f, 0f);
            go.transform.Find("PresentNumber").localPosition = new Vector3(240f, 440f, 0f);
            Scenes.Child(go.transform.Find("PresentNumber"), "Text").AddComponent<Text>();
            Scenes.Child(go.transform.Find("btnBottleMail"), "Icon").AddComponent<Animator>();
        }

        /// <summary>The login bonus: a box a prize (the server's three), each opening on its trigger, with the
        /// prize's sprite and count and the glow shown once picked.</summary>
        static void LoginBonusWindow(GameObject go)
        {
            List<GameObject> boxes = WindowPrefabs.Field<List<GameObject>>(go.GetComponent<MapLoginBonusWindow>(), "objCats");
            for (int i = 0; i < 3; i++)
            {
                GameObject box = Scenes.Child(go.transform, "box" + (i + 1));
                box.transform.localPosition = new Vector3(-160f + 160f * i, 0f, 0f);
                RuntimeAnimatorController controller = new RuntimeAnimatorController();
                controller.TriggerStates["OpenTrigger"] = "IconLoginBonusOpen";
                box.AddComponent<Animator>().runtimeAnimatorController = controller;
                GameObject item = Scenes.Child(box.transform, "Item_Sprite");
                item.AddComponent<SpriteRenderer>();
                Scenes.Child(item.transform, "Value").AddComponent<TMPro.TextMeshPro>();
                Scenes.Child(box.transform, "Effect");
                boxes.Add(box);
            }
        }

        /// <summary>The Live2D models of the Map and Puzzle scenes: one per cat, one for each player sex (the ids SexType names).</summary>
        public static void Live2DCharas(Live2DCharaManager manager)
        {
            FieldInfo field = typeof(Live2DCharaManager).GetField("charaDatas", BindingFlags.Instance | BindingFlags.NonPublic);
            IList datas = (IList)field.GetValue(manager);
            Type dataType = field.FieldType.GetGenericArguments()[0];
            foreach (string id in new[] { "1", "2", "3", "4", "5", SexType.MAN.ToString(), SexType.LADY.ToString() })
            {
                object data = Activator.CreateInstance(dataType);
                dataType.GetField("ID").SetValue(data, id);
                dataType.GetField("Description").SetValue(data, id);
                dataType.GetField("PrefabPath").SetValue(data, "Live2D/" + id);
                datas.Add(data);
            }
        }

        /// <summary>The clouds over the locked areas (2 and 3) and the zoom range over which the upper clouds fade.</summary>
        public static void Clouds(MapObjManager manager)
        {
            Clouds clouds = manager.GetComponentInChildren<Clouds>(true);
            foreach (string name in new[] { "template01", "template02" })
            {
                GameObject template = clouds.transform.Find(name).gameObject;
                template.name = name == "template01" ? "cloud01" : "cloud02";
                template.AddComponent<SpriteRenderer>();
                template.SetActive(false);
            }
            clouds.cloudsData.CloudDatas.Add(new CloudsData.Data { AreaID = 2, ObjTypeID = 1, Scale = Vector3.one * 4f, Position = new Vector3(10f, 3f, 10f) });
            clouds.cloudsData.CloudDatas.Add(new CloudsData.Data { AreaID = 3, ObjTypeID = 2, Scale = Vector3.one * 4f, Position = new Vector3(-10f, 3f, 10f) });
            Clouds2 upper = manager.GetComponentInChildren<Clouds2>(true);
            Scenes.Set(upper, "minF", 3f);
            Scenes.Set(upper, "maxF", 12f);
        }
    }
}
