/*
 * A persistent singleton debug helper that passes inspector settings to the static ShowMessage
 * display and drives its update and drawing every frame. Awake keeps the first instance across
 * scene loads and destroys any later copies. Message display is switched on only when running in
 * the editor.
 */
using UnityEngine;

public class WWTester : MonoBehaviour
{
    public static bool IsShowMapScollBar
    {
        // Returns false when no instance exists, so callers can read it safely before any tester
        // has been placed.
        get { return (Instance != null && Instance.isShowMapScollBar) ? true : false; }
    }

    public static WWTester Instance { get; private set; }

    public GUIStyle messageStyle;
    public Rect messageRect;
    public float messageIntervalSize;
    public float messageStartY;
    public float TestStageIconPosY_start;
    public float TestStageIconPosY_add;
    public float TestStageIconPosY_offset;
    public Color Color;
    public float clearTime = 1.0f;
    [SerializeField] bool isShowMapScollBar = true;
    public float[] stageIconX;

    public int stageIconCount = 4;

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;

        DontDestroyOnLoad(gameObject);

        ShowMessage.IsActive = Application.isEditor;
    }
    // Use this for initialization
    void Start()
    {
        ShowMessage.IntervalSize = messageIntervalSize;
        ShowMessage.ClearTime = clearTime;
        ShowMessage.style = messageStyle;
        ShowMessage.rect = messageRect;
    }

    void OnGUI()
    {
        ShowMessage.OnGUI(messageStartY);
    }

    // Update is called once per frame
    void Update()
    {
        ShowMessage.Update();

    }

    void PuzzleSceneTest_Update()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
        }
        if (Input.GetKeyDown(KeyCode.T))
        {
            // Pressing T plays the Test1 effect at the world origin.
            EffectManager.Instance.PlayAndGet(EffectManager.Name.Test1, Vector3.zero,null);
        }
    }
}
