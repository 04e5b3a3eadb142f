using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The Puzzle scene's prefab contents that the code reads, plainest form: the children found by name
    /// and the scripts they carry (inspector references are filled with placeholders).
    /// </summary>
    public static class PuzzlePrefabs
    {
        public static void Register()
        {
            Prefabs.Builders["PuzzleMainWindow"] = go =>
            {
                Children(go, "testMenu", "skillSelectMenu", typeof(SKillTestUI),
                    "Missions", typeof(MissionView), "LimitView", typeof(LimitView), "ScoreView", typeof(ScoreView),
                    "skillButton", typeof(SkillController), "BombEventView", typeof(BombEventView), "btnItem", typeof(ScoopController), "Debugs");
                // The tester's buttons, each handing its own label to its handler (OnClick_<name>).
                Transform debugs = go.transform.Find("Debugs"), testMenu = go.transform.Find("testMenu");
                Children(debugs.gameObject, "TestMenu", typeof(Text));
                debugs.GetComponentInChildren<Text>().text = "Open Test Menu";
                foreach (string name in new[] { "FreeReplace", "Win", "Win2", "Lost", "AddMoveCount", "Shuffle", "Exp", "SkillGaugeMAX", "CloseUI", "MoveCount5" })
                {
                    Children(testMenu.gameObject, name, typeof(Text));
                    testMenu.Find(name).GetComponent<Text>().text = name;
                }
                // The HUD lies above the board and the buttons below it, so that a touch on the board is no
                // touch on the HUD.
                foreach (Transform part in go.transform)
                {
                    bool below = part.name == "skillButton" || part.name == "btnItem" || part.name == "BombEventView";
                    part.localPosition = new Vector3(0f, below ? -480f : 480f, 0f);
                }
            };
            Prefabs.Builders["PuzzleStartWindow"] = go =>
            {
                Children(go, "mission");
                go.GetComponent<PuzzleStartWindow>().GetType().GetField("ClearMissionViewPrefab", BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(go.GetComponent<PuzzleStartWindow>(), Resources.Load<GameObject>("UI/ClearMissionView"));
            };

            // Pieces: the coloured ones draw on a "sprite" child; the pieces without a class of their own
            // carry the base class the code reads them as.
            foreach (string name in new[] { "Piece2", "BorderBomb", "StripeBomb", "WrappingBomb", "ColorBomb", "CrossBomb", "SmallCrossBomb" })
            {
                Prefabs.Builders["Pieces/" + name] = go =>
                {
                    if (name == "Piece2") Prefabs.Fill(go.AddComponent<NormalPiece2>());
                    Children(go, "sprite", typeof(SpriteRenderer), "AnimatorTransform");
                };
            }
            Prefabs.Builders["Pieces/SmallRock"] = go => go.AddComponent<SecondPieceBase>();
            Prefabs.Builders["Pieces/SpaceThrough"] = go => go.AddComponent<BasePiece2>();
            Prefabs.Builders["Pieces/SpaceNoThrough"] = go => go.AddComponent<BasePiece2>();
            Prefabs.Builders["Pieces/ApplePiece"] = go => Children(go, "num", typeof(SpriteNumber));
            // Effects that draw the piece they stand for on their own renderer, or on a named child.
            foreach (string name in new[] { "PieceEffect", "NormalPieceDelete", "CrossBombRemove" })
            {
                Prefabs.Builders["Effects/" + name] = go => go.AddComponent<SpriteRenderer>();
            }
            Prefabs.Builders["Effects/Item_Scoop"] = go => Children(go, "pieces", typeof(SpriteRenderer));
            Prefabs.Builders["Effects/LastBouns_CoinBag"] = go => Children(go, "Number", typeof(TextMesh));
            Prefabs.Builders["Effects/HitEffect"] = go =>
            {
                HitEffect hint = go.GetComponent<HitEffect>();
                for (int i = 0; i < 3; i++) Children(go, "hint" + i, typeof(SpriteRenderer));
                hint.Sprites = new List<SpriteRenderer>(go.GetComponentsInChildren<SpriteRenderer>());
            };
            foreach (string name in new[] { "ChartPiece", "RockPiece", "AppleBluePiece", "GroundPiece", "ParterrePiece", "WarpGrid" })
            {
                Prefabs.Builders["Pieces/" + name] = Lists;
            }
            Prefabs.Builders["PuzzleFailedWindow"] = Lists;
            // The result's header counts up from the numbers it shows.
            Prefabs.Builders["ResultBGWindow"] = go =>
            {
                foreach (string name in new[] { "numHeart", "numCoin", "numStar" }) go.transform.Find(name).GetComponent<Text>().text = "0";
            };
        }

        /// <summary>The art lists of a prefab's script (a sprite per hit point, per level or per warp
        /// colour, at most seven) hold blank sprites, and its colour lists seven colours.</summary>
        static void Lists(GameObject go)
        {
            foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
            {
                foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    IList list = f.GetValue(script) as IList;
                    if (list == null || list.Count > 0) continue;
                    for (int i = 1; i <= 7; i++)
                    {
                        if (f.FieldType == typeof(List<Sprite>)) list.Add(Prefabs.Placeholder(typeof(Sprite), f.Name + i));
                        else if (f.FieldType == typeof(List<Color>)) list.Add(Color.white);
                    }
                }
            }
        }

        /// <summary>Children by name, each followed by the scripts it carries; a script that is a button's
        /// handler gets the button too.</summary>
        static void Children(GameObject parent, params object[] spec)
        {
            GameObject child = null;
            foreach (object item in spec)
            {
                if (item is string)
                {
                    child = Scenes.Child(parent.transform, (string)item);
                    continue;
                }
                Component script = child.AddComponent((Type)item);
                if (script is SkillController || script is ScoopController) child.AddComponent<Button>();
                Prefabs.Fill(script);
            }
        }
    }
}
