// Stand-in for the Utage story engine's GUI (namespace Utage): the GUI manager that finds the engine's
// UI objects by name, and the novel text component of the message window.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Utage
{
    public class AdvGuiManager : MonoBehaviour
    {
        /// <summary>The UI objects below this one, by name (the first of a name wins).</summary>
        public Dictionary<string, AdvGuiBase> Objects
        {
            get
            {
                Dictionary<string, AdvGuiBase> objects = new Dictionary<string, AdvGuiBase>();
                foreach (Transform t in GetComponentsInChildren<Transform>(true))
                {
                    if (t != transform && !objects.ContainsKey(t.name)) objects.Add(t.name, new AdvGuiBase(t.gameObject));
                }
                return objects;
            }
        }
    }

    public class AdvGuiBase
    {
        internal AdvGuiBase(GameObject target)
        {
            Target = target;
        }

        public GameObject Target { get; private set; }
    }

    public class UguiNovelText : Text
    {
    }
}
