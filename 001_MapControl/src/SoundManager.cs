using UnityEngine;

/// <summary>
/// Sound effects; the number is the file number (Sound/SE/se_NNN, ResourcesLoader.LoadAudioClip).
/// </summary>
public enum SE
{
    ButtonClick = 1,
    GetCoin = 2,
    ColorBombDelete = 3,
    CrossBombDelete = 4,
    ItemChangePiece = 5,
    PieceDelete = 6,
    PieceExchange = 7,
    PieceExchangeFailure = 8,
    SE_009 = 9,
    SE_010 = 10,
    SE_011 = 11,
    SE_012 = 12,
    SE_013 = 13,
    SE_014 = 14,
    PieceDelete_Comb1 = 15,
    PieceDelete_Comb2 = 16,
    PieceDelete_Comb3 = 17,
    PieceDelete_Comb4 = 18,
    PieceDelete_Comb5 = 19,
    Shuffle = 20,
    SkillCutin = 21,
    SkillGaugeMax = 22,
    UsePuzzleItem = 23,
}

/// <summary>
/// Background music; the number is the file number (Sound/BGM/bgm_NNN). None stops the music.
/// </summary>
public enum BGM
{
    None = 0,
    Map = 1,
    Title = 2,
    Puzzle = 3,
    Puzzle_LastMinute = 4,
    Puzzle_Result = 5,
}

/// <summary>
/// Cat voice kinds (MasterCharacter.voice_pattern).
/// </summary>
public enum CatVoice
{
    Male,
    Female,
    Kitten,
}

/// <summary>
/// Plays the music on the first AudioSource of its object (TitleManager reads its clip), sound effects and
/// cat voices on two more. The three volumes are kept in PlayerPrefs.
/// </summary>
public class SoundManager : SingletonDontDestroyMonoBehaviour<SoundManager>
{
    private const string KEY_BGM_VOLUME = "SoundManager_BGMVolume";
    private const string KEY_SE_VOLUME = "SoundManager_SEVolume";
    private const string KEY_VOICE_VOLUME = "SoundManager_VoiceVolume";

    private const string PATH_CAT_VOICE = "Sound/Voice/cat_voice_";

    /// <summary>
    /// Seconds of BGMFabeOut and BGMFabeIn.
    /// </summary>
    private const float FADE_TIME = 1f;

    private AudioSource bgmSource;
    private AudioSource seSource;
    private AudioSource voiceSource;

    private BGM nowBGM = BGM.None;
    private int fadeTimerID = -1;

    public float BGMVolume { get; private set; }
    public float SEVolume { get; private set; }
    public float VoiceVolume { get; private set; }

    protected override void Initialize()
    {
        base.Initialize();

        bgmSource = GetComponent<AudioSource>();
        if (bgmSource == null)
        {
            bgmSource = gameObject.AddComponent<AudioSource>();
        }
        seSource = gameObject.AddComponent<AudioSource>();
        voiceSource = gameObject.AddComponent<AudioSource>();

        SetBGM(PlayerPrefs.GetFloat(KEY_BGM_VOLUME, 1f));
        SetSE(PlayerPrefs.GetFloat(KEY_SE_VOLUME, 1f));
        SetVoice(PlayerPrefs.GetFloat(KEY_VOICE_VOLUME, 1f));
    }

    /// <summary>
    /// Asking for the music already chosen does nothing (the puzzle asks every frame). BGM.None stops it.
    /// </summary>
    public void PlayBGM(BGM bgm, bool isLoop = true)
    {
        if (bgm == nowBGM)
            return;
        nowBGM = bgm;

        StopFade();
        bgmSource.Stop();
        bgmSource.volume = BGMVolume;
        if (bgm == BGM.None)
            return;

        bgmSource.clip = ResourcesLoader.Instance.LoadAudioClip(bgm);
        bgmSource.loop = isLoop;
        if (InspectorField.Values == null || InspectorField.Values.IsPlayBGM)
        {
            bgmSource.Play();
        }
    }

    /// <summary>
    /// isLocalRes: the clip is one kept in Resources outside the asset bundles.
    /// </summary>
    public void PlaySE(SE se, bool isLocalRes = false)
    {
        if (InspectorField.Values != null && !InspectorField.Values.IsPlaySound)
            return;

        AudioClip clip = ResourcesLoader.Instance.LoadAudioClip(se, isLocalRes);
        if (clip != null)
        {
            seSource.PlayOneShot(clip);
        }
    }

    public void PlayCatVoice(CatVoice voice)
    {
        if (InspectorField.Values != null && !InspectorField.Values.IsPlaySound)
            return;

        AudioClip clip = Resources.Load<AudioClip>(PATH_CAT_VOICE + voice.ToString().ToLower());
        if (clip != null)
        {
            voiceSource.PlayOneShot(clip);
        }
    }

    /// <summary>
    /// Fades the music out and stops it; the music stays chosen, so BGMFabeIn starts it again.
    /// </summary>
    public void BGMFabeOut()
    {
        StopFade();
        float from = bgmSource.volume;
        fadeTimerID = StaticMonoBehaviour<AutoTimer>.Instance.AddUpdate(FADE_TIME, delegate (float f) {
            bgmSource.volume = Mathf.Lerp(from, 0f, f);
        }, delegate {
            fadeTimerID = -1;
            bgmSource.volume = 0f;
            bgmSource.Stop();
        });
    }

    public void BGMFabeIn()
    {
        StopFade();
        if (nowBGM == BGM.None)
            return;

        if (!bgmSource.isPlaying && (InspectorField.Values == null || InspectorField.Values.IsPlayBGM))
        {
            bgmSource.volume = 0f;
            bgmSource.Play();
        }
        float from = bgmSource.volume;
        fadeTimerID = StaticMonoBehaviour<AutoTimer>.Instance.AddUpdate(FADE_TIME, delegate (float f) {
            bgmSource.volume = Mathf.Lerp(from, BGMVolume, f);
        }, delegate {
            fadeTimerID = -1;
            bgmSource.volume = BGMVolume;
        });
    }

    public void Mute(bool isMute)
    {
        bgmSource.mute = isMute;
        seSource.mute = isMute;
        voiceSource.mute = isMute;
    }

    public void SetBGM(float volume)
    {
        BGMVolume = Mathf.Clamp01(volume);
        PlayerPrefs.SetFloat(KEY_BGM_VOLUME, BGMVolume);
        if (fadeTimerID < 0)
        {
            bgmSource.volume = BGMVolume;
        }
    }

    public void SetSE(float volume)
    {
        SEVolume = Mathf.Clamp01(volume);
        PlayerPrefs.SetFloat(KEY_SE_VOLUME, SEVolume);
        seSource.volume = SEVolume;
    }

    public void SetVoice(float volume)
    {
        VoiceVolume = Mathf.Clamp01(volume);
        PlayerPrefs.SetFloat(KEY_VOICE_VOLUME, VoiceVolume);
        voiceSource.volume = VoiceVolume;
    }

    private void StopFade()
    {
        if (fadeTimerID >= 0)
        {
            StaticMonoBehaviour<AutoTimer>.Instance.DeleteMethod(fadeTimerID);
            fadeTimerID = -1;
        }
    }
}
