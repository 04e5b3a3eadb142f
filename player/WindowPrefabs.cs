using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// What the title's window prefabs and the common dialog hold beyond their placeholders, as the prefab
    /// files would: the children and lists their scripts read; and what every window prefab holds.
    /// </summary>
    public static class WindowPrefabs
    {
        public static void Register()
        {
            Prefabs.Builders["TitleMainWindow"] = go => go.GetComponent<WindowBase>().actionByBackButton = ActionByBackButton.Quit;
            Prefabs.Builders["TextWindow"] = TextWindow;
            Prefabs.Builders["TextAndPictWindow"] = go => YesNo(go.GetComponent<TextAndPictWindow>());
            Prefabs.Builders["SexSelectWindow"] = SexSelectWindow;
        }

        /// <summary>The windows whose back key does nothing of the prefab's: the HUD, those whose script handles
        /// back itself (OnClickBackButton), and those with no close of their own.</summary>
        static readonly string[] NoBackAction = { "MapMainWindow", "PuzzleMainWindow", "MapStageWindiow", "TitleAgreeTermsWindow", "MapWriteMailWindow",
            "PuzzleFailedWindow", "ResultBGWindow", "LoadingMainWindow", "EnemySkillWindow", "PuzzleItemEffectWindow" };

        /// <summary>What every window prefab holds, before its own builder's part: back closes it (see NoBackAction;
        /// the puzzle's HUD and its tutorial pop-up hand back to their OnClickBackButtonCantUse), and, but for the
        /// HUDs and the tutorial pop-up (whose click image is its own), a backdrop over the whole screen that takes
        /// the touches under the window.</summary>
        public static void AllWindows()
        {
            foreach (Type type in typeof(WindowBase).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(WindowBase))))
            {
                Action<GameObject> own;
                Prefabs.Builders.TryGetValue(type.Name, out own);
                Prefabs.Builders[type.Name] = go =>
                {
                    WindowBase window = go.GetComponent<WindowBase>();
                    window.actionByBackButton = NoBackAction.Contains(type.Name) ? ActionByBackButton.None : ActionByBackButton.Close;
                    window.IsCanCloseByBackButton = !(window is PuzzleMainWindow || window is PuzzleTutorialWindow);
                    if (!(window is MapMainWindow || window is PuzzleMainWindow || window is PuzzleTutorialWindow))
                    {
                        Image backdrop = Scenes.FullScreen(go.transform, "Backdrop");
                        backdrop.raycastTarget = true;
                        backdrop.transform.SetSiblingIndex(0);
                    }
                    if (own != null) own(go);
                };
            }
        }

        /// <summary>Its own canvas (to sort in front of all), and the yes / no buttons of type 1.</summary>
        static void TextWindow(GameObject go)
        {
            go.AddComponent<Canvas>();
            YesNo(go.GetComponent<TextWindow>());
        }

        /// <summary>The yes / no buttons of a dialog's "Buttons" list.</summary>
        static void YesNo(WindowBase dialog)
        {
            List<GameObject> buttons = Field<List<GameObject>>(dialog, "Buttons");
            buttons.Add(Scenes.Child(dialog.transform, "btnYes"));
            buttons.Add(Scenes.Child(dialog.transform, "btnNo"));
        }

        /// <summary>The boy and the girl, where they stand to be chosen and to be confirmed, and the cover
        /// over the close button.</summary>
        static void SexSelectWindow(GameObject go)
        {
            SexSelectWindow window = go.GetComponent<SexSelectWindow>();
            List<Transform> charas = Field<List<Transform>>(window, "objCharas");
            charas.Add(Scenes.Child(go.transform, "boy").transform);
            charas.Add(Scenes.Child(go.transform, "girl").transform);
            window.posSelect = new List<Vector3> { new Vector3(-150f, 0f, 0f), new Vector3(150f, 0f, 0f) };
            window.posConfirm = new List<Vector3> { Vector3.zero, Vector3.zero };
            window.scaleSelect = new List<float> { 1f, 1f };
            window.scaleConfirm = new List<float> { 1.2f, 1.2f };
            Scenes.Child(Field<Button>(window, "btnClose").transform, "Cover");
        }

        internal static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }
    }
}
