// Stand-in for the Utage story engine (namespace Utage): the engine object with its parameters, its
// settings and its scenario player, and the message window its scenarios write to (made under a child
// "UI" when the object has none).
using UnityEngine;
using System.Collections.Generic;

namespace Utage
{
    public class AdvEngine : MonoBehaviour
    {
        AdvParamManager param;
        AdvConfig config;
        AdvScenarioPlayer scenarioPlayer;

        public AdvParamManager Param
        {
            get { return param ?? (param = new AdvParamManager()); }
        }

        public AdvConfig Config
        {
            get { return config ?? (config = new AdvConfig()); }
        }

        public AdvScenarioPlayer ScenarioPlayer
        {
            get { return scenarioPlayer ?? (scenarioPlayer = new AdvScenarioPlayer(this)); }
        }

        void Awake()
        {
            if (transform.Find("UI") != null) return;
            GameObject ui = new GameObject("UI", typeof(RectTransform));
            ui.transform.SetParent(transform, false);
            ui.AddComponent<AdvGuiManager>();
            GameObject texts = new GameObject("MessageTexts", typeof(RectTransform));
            texts.transform.SetParent(ui.transform, false);
            GameObject text = new GameObject("MessageText", typeof(RectTransform), typeof(UguiNovelText));
            text.transform.SetParent(texts.transform, false);
        }

        /// <summary>Shows a page of scenario text in the message window.</summary>
        internal void ShowText(string text)
        {
            UguiNovelText message = GetComponentInChildren<UguiNovelText>(true);
            if (message != null) message.text = text;
        }
    }

    /// <summary>The scenario's parameters, by name.</summary>
    public class AdvParamManager
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetParameter(string name, object value)
        {
            values[name] = value;
        }
    }

    public class AdvConfig
    {
        /// <summary>Skip mode: text pages go by without waiting.</summary>
        public bool IsSkip { get; set; }
    }
}
