/*
 * Runs the map-side actions requested by an ADV script, using the camera controller, map object
 * manager and character manager passed to the constructor. OnADVCall picks a handler by the action
 * type. Each handler does its work and then calls para.ContinueADV to resume the script. Some
 * handlers resume right away. Others resume only after a popup closes, a camera move finishes, a
 * fade completes or a delay passes. One teleport type stores its position in a static field
 * instead of moving the camera.
 */
using DG.Tweening;
using MapControl;
using UnityEngine;
using Utage;

public class MapActionExecutor
{
    /// <summary>
    /// ADV结束时镜头传送（一般用于地图解放动画结束后）
    /// </summary>
    public static Vector3? TeleportCameraWhenADVOver;

    private MapCameraController cameraController;

    private MapObjManager mapObjManager;

    private CharaManager charaManager;

    public MapActionExecutor(MapCameraController cameraController, MapObjManager mapObjManager, CharaManager charaManager)
    {
        this.cameraController = cameraController;
        this.mapObjManager = mapObjManager;
        this.charaManager = charaManager;
    }

    /// <summary>
    /// ADVView监听到状态切换时调用,用于执行状态的具体动作
    /// </summary>
    /// <param name="para"></param>
    public void OnADVCall(ADVParam para)
    {
        if (para.Type == ADVParam.Action.ErrorPopup)
        {
            ErrorPopup(para);
            return;
        }

        if (para.Type == ADVParam.Action.ShowPopup)
        {
            ShowPopup(para);
            return;
        }

        if (para.Type == ADVParam.Action.MapFoucs)
        {
            MapFoucs(para);
            return;
        }

        if (para.Type == ADVParam.Action.CreateMapObj)
        {
            CreateMapObj(para);
            return;
        }

        if (para.Type == ADVParam.Action.DeleteMapObj)
        {
            DeleteMapObj(para);
            return;
        }

        if (para.Type == ADVParam.Action.MoveMapChara)
        {
            MoveMapChara(para);
            return;
        }

        if (para.Type == ADVParam.Action.StopSkip)
        {
            StopSkip(para);
            return;
        }

        if (para.Type == ADVParam.Action.UnlockNextArea)
        {
            UnlockNextArea(para);
            return;
        }

        if (para.Type == ADVParam.Action.Hide3DChara)
        {
            Hide3DChara(para);
            return;
        }

        if (para.Type == ADVParam.Action.Show3DChara)
        {
            Show3DChara(para);
            return;
        }

        if (para.Type == ADVParam.Action.StopMapBGM)
        {
            StopMapBGM(para);
            return;
        }

        if (para.Type == ADVParam.Action.CameraTeleport)
        {
            CameraTeleport(para);
            return;
        }

        if (para.Type == ADVParam.Action.TextAlignment)
        {
            TextAlignment(para);
            return;
        }

        // Reached only when no branch above matches the type. It opens a text window and does not
        // call ContinueADV.
        MapUIManager.Instance.Open<TextWindow>(new ToTextWindowPara("...", "未完成機能...", 0, null));
    }

    private void TextAlignment(ADVParam para)
    {
        int y = (int)para.Arg4;
        var gui = para.AdvEngine.FindChild<AdvGuiManager>("UI");
        RectTransform textRT = gui.Objects["MessageTexts"].Target.GetComponent<RectTransform>();
        Utage.UguiNovelText text = gui.Objects["MessageText"].Target.GetComponent<UguiNovelText>();
        // A positive Arg4 moves the message block up by that many units and centres the text. Zero
        // or a negative value puts it back at the origin with upper-left alignment.
        if (y > 0)
        {
            textRT.anchoredPosition = new Vector2(0, y);
            text.alignment = TextAnchor.MiddleCenter;
        }
        else
        {
            textRT.anchoredPosition = new Vector2(0, 0);
            text.alignment = TextAnchor.UpperLeft;
        }
        para.ContinueADV();
    }

    private void CameraTeleport(ADVParam para)
    {
        int cameraType = (int)para.Arg4;
        float x = (float)para.Arg5;
        float y = (float)para.Arg6;
        // Arg6 becomes the z coordinate, so the camera height stays at 0.
        Vector3 pos = new Vector3(x, 0, y);
        // D_TeleportAtADVOver only records the position. A_Teleport moves the camera at once. Any
        // other type moves it while the screen is faded, and the script resumes only after FadeOut
        // finishes.
        if (cameraType == (int)ADVParam.CameraTeleportType.D_TeleportAtADVOver)
        {
            TeleportCameraWhenADVOver = pos;
            para.ContinueADV();
            return;
        }

        if (cameraType == (int)ADVParam.CameraTeleportType.A_Teleport)
        {
            cameraController.SetCameraPos(pos);
            para.ContinueADV();
        }
        else
        {
            MapUIManager.Instance.FadeIn(() =>
            {
                cameraController.SetCameraPos(pos);
                MapUIManager.Instance.FadeOut(() => { para.ContinueADV(); });
            });
        }
    }

    private void StopMapBGM(ADVParam para)
    {
        SoundManager.Instance.PlayBGM(BGM.None, false);
        para.ContinueADV();
    }

    private void Hide3DChara(ADVParam para)
    {
        int mapObjType = (int)para.Arg4;
        charaManager.HideChara(mapObjType);
        para.ContinueADV();
    }

    private void Show3DChara(ADVParam para)
    {
        charaManager.ShowChara();
        para.ContinueADV();
    }

    /// <summary>
    /// 停止跳过
    /// </summary>
    /// <param name="para"></param>
    private void StopSkip(ADVParam para)
    {
        para.AdvEngine.Config.IsSkip = false;
        para.ContinueADV();
    }

    private void ErrorPopup(ADVParam para)
    {
        var cned = new ToTextWindowPara("パラメータ   エラー", "パラメータ   エラー..................", 0, null);
        // Resuming is tied to the window closing, so the script waits until the player dismisses
        // the popup.
        cned.OnClose += () => { para.ContinueADV(); };
        MapUIManager.Instance.Open<TextWindow>(cned);
    }

    private void ShowPopup(ADVParam para)
    {
        // Arg5 becomes the title and Arg4 the body text.
        var cned = new ToTextWindowPara(para.Arg5.ToString(), para.Arg4.ToString(), 0, null);
        cned.OnClose += () => { para.ContinueADV(); };
        MapUIManager.Instance.Open<TextWindow>(cned);
    }

    private void MapFoucs(ADVParam para)
    {
        cameraController.ForceMoveTo(new Vector3((float)para.Arg4, 0, (float)para.Arg5), () => { para.ContinueADV(); });
    }

    private void CreateMapObj(ADVParam para)
    {
        int mapObjID = (int)para.Arg4;
        Vector2 pos = new Vector2((float)para.Arg5, (float)para.Arg6);
        // An id that already exists is reported in a window, and the script resumes without
        // creating anything.
        if (mapObjManager.IsExist(mapObjID))
        {
            MapUIManager.Instance.Open<TextWindow>(new ToTextWindowPara("Error", "Map obj '" + mapObjID + "' already exist !!", 0, null));
            para.ContinueADV();
            return;
        }

        // A position of (0,0) means no camera focus, so the object is created in place and the
        // script resumes at once. Otherwise the camera moves there first, and resuming waits a
        // further 0.7 seconds after creation.
        if (pos != Vector2.zero)
        {
            cameraController.ForceMoveTo(new Vector3(pos.x, 0, pos.y), () =>
            {
                mapObjManager.CreateMapObj(mapObjID, pos);
                AutoTimer.Instance.AddDelay(0.7f, () => { para.ContinueADV(); });
            });
        }
        else
        {
            mapObjManager.CreateMapObj(mapObjID, pos);
            para.ContinueADV();
        }
    }

    private void DeleteMapObj(ADVParam para)
    {
        int mapObjID = (int)para.Arg4;
        Vector2 pos = new Vector2((float)para.Arg5, (float)para.Arg6);

        // Deleting mirrors creation. A missing id is reported and skipped, and a non-zero position
        // first focuses the camera and adds the 0.7 second delay.
        if (!mapObjManager.IsExist(mapObjID))
        {
            MapUIManager.Instance.Open<TextWindow>(new ToTextWindowPara("Error", "Map obj '" + mapObjID + "' not exist !!", 0, null));
            para.ContinueADV();
            return;
        }

        if (pos != Vector2.zero)
        {
            cameraController.ForceMoveTo(new Vector3(pos.x, 0, pos.y), () =>
            {
                mapObjManager.DeleteMapObj(mapObjID);
                AutoTimer.Instance.AddDelay(0.7f, () => { para.ContinueADV(); });
            });
        }
        else
        {
            mapObjManager.DeleteMapObj(mapObjID);
            para.ContinueADV();
        }
    }

    private void MoveMapChara(ADVParam para)
    {
        Vector3 pos = new Vector3((float)para.Arg4, 0, (float)para.Arg5);

        // The player and camera are moved only while the screen is covered, so the jump is not
        // shown on screen.
        MapUIManager.Instance.FadeIn(() =>
        {
            charaManager.Player.Character.SetPos(pos);
            cameraController.SetCameraPos(pos);
            MapUIManager.Instance.FadeOut(() => { para.ContinueADV(); });
        });
    }

    private void UnlockNextArea(ADVParam para)
    {
        mapObjManager.UnlockNextArea();
        para.ContinueADV();
    }
}
