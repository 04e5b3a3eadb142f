/*
 * Loading screen that tracks asset loading and then moves to the next scene. On open it either
 * starts the asset bundle download through AssetLoader, or saves the asset version and waits one
 * second. Either path ends in OnDLOver, which shows the last loading line, fades, and changes to
 * the stage-test scene or the map scene. Update drives the slider from DLProgress and cycles the
 * trailing dots, while SetLoadingText writes the percentage and a flavor line that rotates over
 * time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class LoadingMainWindow : WindowBase
{
    [SerializeField]
    Slider slider;

    [SerializeField]
    GameObject advRoot;

    [SerializeField]
    Text _text;

    [SerializeField]
    Text _assetText;

    /// <summary>
    /// _mix_time is the number of seconds between flavor lines and _mix_point_time the seconds
    /// between dot steps; both counters start at 999 so a line and a dot are picked at once.
    /// </summary>
    readonly float _mix_time = 4f;
    float _now_time = 999f;
    readonly float _mix_point_time = 0.9f;
    float _now_point_time = 999f;

    string nowText = string.Empty;
    string point = string.Empty;

    private static readonly List<string> loadingTexts =
        new List<string>{ "パズル 準備中",
                "ねこ 食事中", "ねこ 冒険中", "ねこ ブラッシング中","コテージ 建設中", "ヤシの木 生育中",
                "井戸 掘削中", "花の種 散布中",  "石像 設置中", "秘宝 埋蔵中", "砂浜 清掃中", "洞窟 探検中",
                "ボトルメール 漂流中", "ねこダンス 練習中", "缶バッチ 製造中", "新ねこ 計画中", "新エリア 鋭意準備中",
                "漂流者 準備ＯＫ"};

    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        base.OnOpenBeforeAni(p);
        slider.value = 0f;
        if (SingletonDontDestroyMonoBehaviour<DataManager>.Instance.UseAssetBundle)
        {
            _assetText.text = "asset ver : " + SingletonDontDestroyMonoBehaviour<AssetBundleProcessor>.GetInstance().SERVER_VERSION;
            StartCoroutine(SingletonDontDestroyMonoBehaviour<AssetLoader>.Instance.AssetBundleDL(OnDLOver));
        }
        else
        {
            AssetBundleProcessor.SaveAssetVersion();
            StartCoroutine(LoadLocalRes(OnDLOver));
        }
    }

    protected override void OnOpen(WindowParameter p)
    {
        base.OnOpen(p);

        if (_text == null)
        {
            Debug.LogError("_text == null");
        }
    }

    public void SetLoadingText(string str)
    {
        if (_text != null)
        {
            // DLProgress is scaled to a percent with two decimals; for example, 0.4567 gives
            // "45.67%".
            _text.text = (SingletonDontDestroyMonoBehaviour<AssetLoader>.Instance.DLProgress * 100).ToString("F2") + "%\n";
            _text.text += GetLoadingText() + point + "\n";
        }
    }

    void OnDLOver()
    {
        // The last entry appears only here, because the random pick in GetLoadingText cannot reach
        // it.
        _text.text = "100.00%\n" + loadingTexts[loadingTexts.Count - 1];
        LoadingUIManager.Instance.FadeIn(() =>
        {
            if (SingletonDontDestroyMonoBehaviour<DataManager>.Instance.IsInStageTestMode)
            {
                SingletonDontDestroyMonoBehaviour<SceneSwitch>.Instance.ChangeScene(SceneSwitch.SceneID.StageTest);
            }
            else
            {
                SingletonDontDestroyMonoBehaviour<SceneSwitch>.Instance.ChangeScene(SceneSwitch.SceneID.Map);
            }
        });
    }

    void Update()
    {
        // The counter stops at _mix_time and is reset only by GetLoadingText, so the line changes
        // at the next SetLoadingText call after at least 4 seconds.
        if (_now_time < _mix_time)
        {
            _now_time += Time.deltaTime;
        }

        if (_now_point_time < _mix_point_time)
        {
            _now_point_time += Time.deltaTime;
        }
        else
        {
            // Dots cycle "." to ".." to "..." and back about every 0.9 seconds; the empty start
            // string moves to ".".
            _now_point_time = 0;
            if (point == ".")
            {
                point = "..";
            }
            else if (point == "..")
            {
                point = "...";
            }
            else
            {
                point = ".";
            }
        }
        slider.value = SingletonDontDestroyMonoBehaviour<AssetLoader>.Instance.DLProgress;
    }

    string GetLoadingText()
    {
        if (_now_time >= _mix_time)
        {
            _now_time = 0;
            // Unity's integer Random.Range excludes its max, so the pick covers indices 0 to
            // Count-2; the dots restart at ".".
            nowText = loadingTexts[UnityEngine.Random.Range(0, loadingTexts.Count - 1)];
            point = ".";
        }

        return nowText;
    }

    IEnumerator LoadLocalRes(NoParameterDel onOver)
    {
        // Without asset bundles, the screen stays for one second before finishing.
        yield return new WaitForSeconds(1f);
        onOver();
    }
}
