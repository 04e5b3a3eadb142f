/*
 * Runs the active skill button and its gauge. Init resets the shared IsCanUseSkill flag, takes the
 * skill data from PuzzleTester, sets up the gauge, subscribes to three puzzle events, and syncs
 * the button. Cleared pieces feed OnDeleteOnePiece, which fills the gauge and enables the button
 * with a max effect once the gauge is full. A click runs SkillProcess: it sends a pause event,
 * pauses the panel, spends the gauge and plays the cut-in, then the skill. SkillEnd then resets
 * everything and resumes falling. isUsingSkill keeps the process from running twice at once.
 */
using System.Collections; using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkillController : MonoBehaviour
{
    public float SkillTime_BeforeDeleta = 0.5f;
    public float SkillTime_AfterPieceDeleteDelay = 0.5f;

    protected Button skillBtn;

    [SerializeField]
    private NewSkillGauge skillGauge;

    [SerializeField]
    private live2DPuzzleCatControl live2DCat;

    private GameObject backFade; //스킬 터지고 나서 피스조작 막기 위한 페이드 배경.
    protected PuzzlePanel puzzlePanel;

    /// <summary>
    /// True from the click or the last-bonus call until SkillEnd; it blocks a second start and
    /// stops the gauge from filling mid-skill.
    /// </summary>
    private bool isUsingSkill = false; //TouchUp이 없었던 관계로 이렇게 넣음.

    //스킬이 몇번 터졌는지
    private float nowSkillGaugeValue;

    //스킬의 특징
    private SkillData nowSkillData;
    private EffectBase skillMaxEffect;

    private List<BasePiece2> deletePieces = new List<BasePiece2>();

    /// <summary>
    /// Static, so other code can read it; it is reset in Init and mirrors the button's enabled
    /// state through SetSkillBtnActive.
    /// </summary>
    public static bool IsCanUseSkill { get; private set; }

    public void Init(PuzzlePanel puzzlePanel)
    {
        IsCanUseSkill = false;
        this.nowSkillData = PuzzleTester.Instance.TestActiveSkill;

        skillGauge.Init(nowSkillData.SkillGauge);


        this.puzzlePanel = puzzlePanel;
        backFade = PuzzleUIManager.Instance.BackFade;
        skillBtn = gameObject.GetComponent<Button>();
        SetSkillBtnActive(false);

        EventManager.Instance.AddListener<OnEnterWaitingInputState>(OnEnterWaitingInputState);
        EventManager.Instance.AddListener<OnEnterPuzzleEndState>(OnEnterPuzzleEndState);
        EventManager.Instance.AddListener<OnReadyGoOverEventArgs>(OnReadyGoOver);

        // An add of 0 plays no sound and only syncs the button and max effect with the fresh
        // gauge.
        OnDeleteOnePiece(0);
    }

    public void OnClick_UseSkill()
    {
        if (isUsingSkill) { return; }
        // Clicks are ignored while the panel does not accept input.
        if (!puzzlePanel.IsCanInput) { return; }
        isUsingSkill = true;

        Debug.Log("------------OnClick_UseSkill-----------");
        StartCoroutine(SkillProcess());
    }

    private IEnumerator SkillProcess()
    {
        // Order matters: the pause event and panel pause come before the gauge is spent, and the
        // back fade only appears after the cut-in has finished.
        EventManager.Instance.Sent(new OnGamePauseEventArgs(true));
        live2DCat.Show(false);
        PrepareSkillStart();

        /// 스킬 콜 라인
        // Skill Logic Creation
        skillGauge.OnUseSkill();
        SkillLogicBase slb = SkillLogicBase.CreateSkill(puzzlePanel, nowSkillData, 1);
        // 등장 컷인
        yield return slb.PlayerSkillCutin();

        ShowBackFade(true);
        live2DCat.Show(true);

        // 스킬 시작
        yield return slb.UseSkill(OnPieceDelete);

        SkillEnd();
        EventManager.Instance.Sent(new OnGamePauseEventArgs(false));
    }

    protected virtual void PrepareSkillStart()
    {
        puzzlePanel.ForceChangeState(PuzzlePanel.State.Pause);
        SetSkillBtnActive(false);
        TutorialCheck();
    }

    void OnPieceDelete()
    {
        ShowBackFade(false);
    }

    void SkillEnd()
    {
        HideSkillMaxEffect();
        skillGauge.ResetWhenUseSkill();
        isUsingSkill = false;
        // Re-checking with 0 after the gauge reset turns the button off again if the gauge is no
        // longer full.
        OnDeleteOnePiece(0); //불필요할 수도 있지만 스킬 허용 조건을 만족하지 못하면 풀어주기 위함.

        // The panel resumes at PieceFalling only if it is still paused, so a state set during the
        // skill is kept.
        if (puzzlePanel.NowState == PuzzlePanel.State.Pause)
        {
            puzzlePanel.ForceChangeState(PuzzlePanel.State.PieceFalling);
        }
    }

    public void ShowBackFade(bool isShow)
    {
        this.backFade.SetActive(isShow);
    }
    
    public void OnDeleteOnePiece(int add = 1)
    {
        // During the last bonus, the gauge is not filled and the button stays off.
        if (PuzzlePanel.IsInLastBonus)
        {
            SetSkillBtnActive(false);
            return;
        }

        // Points that arrive while a skill is running are dropped, not queued.
        if (!isUsingSkill)
        {
            if (add != 0 && puzzlePanel != null && puzzlePanel.PSEPlayer != null)
            {
                puzzlePanel.PSEPlayer.PlayAddSkillPointSE();
            }
            skillGauge.UpdateGauge(add);
            if (skillBtn != null)
            {
                if (skillGauge.IsMax())
                {
                    PlayMaxEffect();
                }
                SetSkillBtnActive(skillGauge.IsMax());
            }
        }
    }

    public void AddSkillGaugeByPercentage(float percentage)
    {
        // The amount is truncated. Example: with SkillGauge 20, 0.25 adds 5 points and 0.33 adds
        // 6.
        float gaugeAmount = nowSkillData.SkillGauge * percentage;
        OnDeleteOnePiece((int)gaugeAmount);
    }

    public bool IsSkillGaugeMax()
    {
        return skillGauge.IsMax();
    }

    private void OnEnterPuzzleEndState(OnEnterPuzzleEndState e)
    {
        if (e.IsWin)
        {
            HideSkillMaxEffect();
            live2DCat.Show(false);
        }
    }

    private void OnEnterWaitingInputState(OnEnterWaitingInputState e)
    {
        // On game over the button is disabled; otherwise it follows whether the gauge is full.
        if (e.IsGameOver) { SetSkillBtnActive(false); }
        else if (skillBtn != null) { SetSkillBtnActive(skillGauge.IsMax()); }
    }

    private void ShowSkillNameWindow(SkillLogicBase slb)
    {
        string skillName = slb.GetSkillName();
        PuzzleUIManager.Instance.Open<EnemySkillWindow>(new ToEnemySkillWindow()
        {
            Text = skillName,
        });
    }

    /// <summary>
    /// 만약, 이 룰이 깨진다면 문제가 된다는 점을 주지.
    /// </summary>
    /// <param name="enabled"></param>
    private void SetSkillBtnActive(bool enabled)
    {
        // A call with no change does nothing. While the panel is in PuzzleStart, the button and
        // IsCanUseSkill are left untouched.
        if (skillBtn.enabled == enabled) { return; }
        if (puzzlePanel != null && puzzlePanel.NowState == PuzzlePanel.State.PuzzleStart) { return; }
        skillBtn.enabled = enabled;

        IsCanUseSkill = skillBtn.enabled;

        // In the last minute, and while the cat's surprise animation plays, the button state still
        // changes but the cat animation is left alone.
        if (PuzzleUIManager.Instance.Main.IsLastMinute()) { return; }
        if (Live2DCharaManager.Instance != null)
        {
            if( Live2DCharaManager.Instance.PlayingAniName.Equals(Live2DCharaManager.Ani_Cat_Surprise) == false ) 
            {
                if (enabled)
                {
                    Live2DCharaManager.Instance.PlayAni(Live2DCharaManager.Ani_Cat_Skill_Idle);
                }
                else
                {
                    Live2DCharaManager.Instance.PlayAni(Live2DCharaManager.Ani_Cat_Idle);
                }
            }
        }
    }

    private void OnReadyGoOver(OnReadyGoOverEventArgs e)
    {
        live2DCat.PlayCatJumpInAnime();
    }

    private void PlayMaxEffect()
    {
        // Only one max effect plays at a time; a live one is reused.
        if (skillMaxEffect != null && skillMaxEffect.IsLive)
            return;
        SoundManager.Instance.PlaySE(SE.SkillGaugeMax);
        skillGauge.OnMax();
        skillMaxEffect = EffectManager.Instance.PlayAndGet(EffectManager.Name.SkillBtn_Effect, transform.position);
        skillMaxEffect.GetComponent<Animator>().Play("SkillShellMax");
        // The long live time keeps the effect running until HideSkillMaxEffect stops it.
        skillMaxEffect.SetLiveTime(99999.0f);
        skillMaxEffect.Play(null);
    }

    private void TutorialCheck()
    {
        if (PuzzleManager.IsCheckTutorial() == false)
            return;

        // Starting a skill closes any open tutorial window when tutorials are being checked.
        PuzzleTutorialWindow window = PuzzleUIManager.Instance.GetWindow<PuzzleTutorialWindow>();
        if (window != null) { window.CloseWindow(); }
    }

    /// <summary>
    /// 보너스때 끌 때 사용하는 루틴.
    /// </summary>
    /// <returns></returns>
    public IEnumerator UseSkillByLastBouns()
    {
        // In the last bonus, the skill fires only with a full gauge and no skill running. This
        // path sets isUsingSkill itself because it skips OnClick_UseSkill.
        if (!skillGauge.IsMax()) { yield break; }
        if (isUsingSkill) { yield break; }
        isUsingSkill = true;

        HideSkillMaxEffect();
        yield return SkillProcess();
    }

    /// <summary>
    /// 보너스가 시작될 때 아예 사라지게 하는 루틴.
    /// </summary>
    public void HideUIWhenLastBounsPlaying()
    {
        HideSkillMaxEffect();
        // Deactivating the object also stops further clicks during the bonus.
        gameObject.SetActive(false);
    }

    private void HideSkillMaxEffect()
    {
        if(skillMaxEffect != null && skillMaxEffect.IsLive)
            skillMaxEffect.StopImmediately();
    }
}
