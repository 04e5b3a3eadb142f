/*
 * Options window that binds three sliders to the SoundManager's BGM, SE and voice volumes. On open
 * each slider takes the current volume before the base open runs. The change handlers read the
 * slider's own value, not their argument, and the test buttons play a click or a random cat voice.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MapOptionWindow : WindowBase {

    [SerializeField]
    protected Slider m_BGM;

    [SerializeField]
    protected Slider m_SE;

    [SerializeField]
    protected Slider m_Voice;

    protected override void OnOpenBeforeAni(WindowParameter p) {
        m_BGM.value = SoundManager.Instance.BGMVolume;
        m_SE.value = SoundManager.Instance.SEVolume;
        m_Voice.value = SoundManager.Instance.VoiceVolume;
        base.OnOpenBeforeAni(p);
    }

    public void OnClick_Close() {
        CloseWindow();
    }

    public void OnBGMChange(float val) {
        // BGM音量更新
        SoundManager.Instance.SetBGM(m_BGM.value);
    }

    public void OnSEChange(float val) {
        // SE音量更新
        SoundManager.Instance.SetSE(m_SE.value);
    }

    public void OnVoiceChange(float val) {
        // 鳴き声音量更新
        SoundManager.Instance.SetVoice(m_Voice.value);
    }

    public void OnClick_TestSE() {
        SoundManager.Instance.PlaySE(SE.ButtonClick, true);
    }

    public void OnClick_TestVoice() {
        // One of three cat voices is picked at random for each press.
        SoundManager.Instance.PlayCatVoice(Helper.Random<CatVoice>(CatVoice.Male, CatVoice.Female, CatVoice.Kitten));
    }
}
