/*
 * Debug scene in which a tester types a stage ID, checks that the stage file loads and starts the
 * puzzle with it. It saves the last ID in PlayerPrefs, switches DataManager to the local server
 * and test mode, and restores the earlier server type when Back is pressed.
 */
using MiniJSON;
using UnityEngine;
using UnityEngine.UI;

public class StageTestScene : MonoBehaviour
{
    private readonly string savekey = "sts_lastSelectStageID";
    private int lastSelectStageID
    {
        get { return PlayerPrefs.GetInt(savekey, 0); }
        set { PlayerPrefs.SetInt(savekey, value); }
    }

    [SerializeField]
    InputField inp;
    [SerializeField]
    Text text;


    /// <summary>
    /// Static, so it survives leaving and re-entering this scene.
    /// </summary>
    static ServerType lastServerType = default(ServerType);

    public static PuzzleStageData SelectStage = null;

    void Start()
    {
        // The scene may be played first: the game's data is made ready as the title does (at once when done).
        SingletonDontDestroyMonoBehaviour<InspectorField>.Instance.Init();
        DataManager.Instance.Init();
        SelectStage = null;

        inp.text = lastSelectStageID.ToString();

        // The server type is captured only while still default, so re-entering after a puzzle does
        // not overwrite it with Local.
        if (lastServerType == default(ServerType))
        {
            lastServerType = DataManager.Instance.ServerType;
        }

        DataManager.Instance.ServerType = ServerType.Local;
        DataManager.Instance.IsInStageTestMode = true;
    }
    void Update()
    {

    }

    public void OnClick_Back()
    {
        SelectStage = null;
        DataManager.Instance.ServerType = lastServerType;
        DataManager.Instance.IsInStageTestMode = false;
        DataManager.Instance.MapToPuzzleData = null;
        DataManager.LastResponseState = RESPONSE_STATE.NONE;
        SceneSwitch.Instance.ChangeScene(SceneSwitch.SceneID.Title, null);
    }

    public void OnClick_Go()
    {
        int result;
        // Non-numeric input is ignored.
        if (!int.TryParse( inp.text , out result))
        {
            return;
        }

        // The ID is saved before the existence check, so an unknown ID is still remembered.
        lastSelectStageID = result;

        if (!CheckID(lastSelectStageID))
        {
            return;
        }

        // A fresh MapToPuzzleData holds only the stage ID and its master record.
        DataManager.Instance.MapToPuzzleData = new MapToPuzzleData();
        DataManager.Instance.MapToPuzzleData.SetTestStageID(lastSelectStageID);



        SceneSwitch.Instance.ChangeScene(SceneSwitch.SceneID.Puzzle, null);
    }

    /// <summary>
    /// A successful load is published through the static SelectStage, and the result text reports
    /// success or the missing ID.
    /// </summary>
    bool CheckID(int id)
    {
        PuzzleStageData psd = StageFileLoader.LoadFromFile(id);
        if (psd == null)
        {
            text.text = "id : " + id + " , not exist !! ...";
            return false;
        }
        text.text = "ok !";

        SelectStage = psd;

        return true;
    }
}
