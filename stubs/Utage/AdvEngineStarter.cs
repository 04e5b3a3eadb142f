// Stand-in for the Utage story engine (namespace Utage): the starter that boots the engine and plays the
// start scenario. The engine is ready on a later frame; then the scenario plays (see AdvScenarioPlayer).
using System;
using System.Collections;
using UnityEngine;

namespace Utage
{
    public class AdvEngineStarter : MonoBehaviour
    {
        AdvEngine engine;
        string startScenario = "";

        /// <summary>The engine of this story set-up: the AdvEngine beside or below the starter, made there
        /// if there is none.</summary>
        public AdvEngine Engine
        {
            get
            {
                if (engine == null)
                {
                    Transform owner = transform.parent != null ? transform.parent : transform;
                    engine = owner.GetComponentInChildren<AdvEngine>(true);
                }
                if (engine == null)
                {
                    GameObject go = new GameObject("AdvEngine", typeof(RectTransform));
                    go.transform.SetParent(transform, false);
                    engine = go.AddComponent<AdvEngine>();
                }
                return engine;
            }
        }

        public void SetStartScenario(string label)
        {
            startScenario = label;
        }

        /// <summary>Boots the engine; onReady runs once it is ready, just before the start scenario plays.</summary>
        public void StartEngine(Action onReady)
        {
            StartCoroutine(Boot(onReady));
        }

        IEnumerator Boot(Action onReady)
        {
            yield return null;
            if (onReady != null) onReady();
            yield return Engine.ScenarioPlayer.Play(startScenario);
        }
    }
}
