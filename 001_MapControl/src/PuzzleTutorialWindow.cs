/*
 * Shows a tutorial overlay for the one TutorialTextMaster entry whose id matches
 * ToTutorialWindowArg.ID. The overlay has up to three text pages, an arrow and a background placed
 * from master data, and four panels plus a material vector that frame a mask rectangle. On open
 * the mask is empty and page 0 is shown. When the open animation ends, the mask moves to the
 * master rectangle and the caller's OnOpen runs. Each click advances nowPage. close_by_click
 * decides whether going past the last page closes the window or just turns off click catching on
 * clickImage.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PuzzleTutorialWindow : WindowBase
{
    public Text Text;
    public RectTransform Arrow;
    public RectTransform BG;

    [SerializeField]
    private Image mat;
    [SerializeField]
    private RectTransform up;
    [SerializeField]
    private RectTransform down;
    [SerializeField]
    private RectTransform right;
    [SerializeField]
    private RectTransform left;
    [SerializeField]
    private Image clickImage;

    private int nowPage;
    private ToTutorialWindowArg para;
    private TutorialTextMaster mData;

    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        IsCanOpenMultiple = true;

        mat.material.shader = Shader.Find("Custom/UIHeNaMask");

        para = p as ToTutorialWindowArg;

        mData = SingletonDontDestroyMonoBehaviour<DataManager>.Instance
            .GetDataFromList<TutorialTextMaster>(m => m.id == para.ID);

        if (mData == null)
        {
            Debug.LogError("TutorialTextMaster Data id '" + para.ID + "' not exist .....................");
        }

        // The mask starts at zero size while the window animates in. OnOpenAniEnd then moves it to
        // the master-data rectangle.
        SetMaskArea(0, 0, 0, 0);

        nowPage = 0;
        ShowPage(nowPage);

        clickImage.raycastTarget = true;
        // When page 0 is the only page and clicks do not close the window, clickImage stops
        // catching clicks right away.
        if (IsHadNextPage(nowPage) == false && mData.close_by_click == false)
        {
            clickImage.raycastTarget = false;
        }
    }

    public override void OnOpenAniEnd()
    {
        base.OnOpenAniEnd();

        SetMaskByNowPage();

        if (para.OnOpen != null)
        {
            para.OnOpen();
        }


    }

    public void OnClick()
    {
        nowPage++;

        if (IsHadThisPage(nowPage))
        {
            ShowPage(nowPage);

            clickImage.raycastTarget = true;
            if (IsHadNextPage(nowPage) == false && mData.close_by_click == false)
            {
                clickImage.raycastTarget = false;
            }
        }
        else
        {
            // Example: pages 1 and 2 have text, page 3 is empty, and close_by_click is true. The
            // second click sets nowPage to 2, IsHadThisPage(2) is false, and the window closes.
            if (mData.close_by_click)
            {
                CloseWindow();
            }
            else
            {
                clickImage.raycastTarget = false;
            }
        }
    }

    protected override void OnClose(WindowParameter p)
    {
        base.OnClose(p);
    }

    private void SetMaskByNowPage()
    {
        SetMaskArea(mData.mask_screen_pos[0], mData.mask_screen_pos[1], mData.mask_size[0], mData.mask_size[1]);
    }

    /// <summary>
    /// x and y are the mask's top-left corner, since the lower panel uses y - height. Example:
    /// x=100, y=200, width=50, height=40 puts up at y 1200, down at y -840, right at x 1150 and
    /// left at x -900, each 1000 away from its edge.
    /// </summary>
    private void SetMaskArea(float x, float y, float width, float height)
    {
        mat.material.SetVector("_MaskArea", new Vector4(x, y, width, height));

        float v = 1000;
        up.anchoredPosition = new Vector2(0, (v + y));
        down.anchoredPosition = new Vector2(0, (y - height - v));
        right.anchoredPosition = new Vector2((x + width + v), 0);
        left.anchoredPosition = new Vector2((x - v), 0);
    }


    private bool ShowPage(int _index)
    {
        // SetTextByMasterData reads the field nowPage, not _index, so callers must set nowPage
        // first. Both callers here do this.
        SetTextByMasterData();

        Arrow.anchoredPosition = new Vector2(mData.arrow_screen_pos[0], mData.arrow_screen_pos[1]);
        BG.anchoredPosition = new Vector2(mData.bg_screen_pos[0], mData.bg_screen_pos[1]);

        // A master arrow x of -500 or less hides the arrow. The arrow and background positions are
        // the same on every page.
        if (mData.arrow_screen_pos[0] <= -500)
        {
            Arrow.gameObject.SetActive(false);
        }
        else
        {
            Arrow.gameObject.SetActive(true);
        }

        nowPage = _index;

        return false;
    }

    private void SetTextByMasterData()
    {
        TutorialTextMaster data = SingletonDontDestroyMonoBehaviour<DataManager>.Instance
            .GetDataFromList<TutorialTextMaster>(m => m.id == para.ID);

        if (nowPage == 0)
        {
            Text.text = data.textPage1.Replace("\\n", "\n");
        }
        if (nowPage == 1)
        {
            Text.text = data.textPage2.Replace("\\n", "\n");
        }
        if (nowPage == 2)
        {
            Text.text = data.textPage3.Replace("\\n", "\n");
        }
    }

    /// <summary>
    /// Page 2 is the last page, so only pages 0 and 1 can have a next page. Each one checks the
    /// text of the page that follows it.
    /// </summary>
    private bool IsHadNextPage(int _nowPage)
    {
        if (_nowPage >= 3)
        {
            return false;
        }

        if (_nowPage == 0 && mData.textPage2 != string.Empty)
        {
            return true;
        }
        else if (_nowPage == 1 && mData.textPage3 != string.Empty)
        {
            return true;
        }

        return false;
    }


    private bool IsHadThisPage(int _nowPage)
    {
        if (_nowPage == 0 && mData.textPage1 != string.Empty)
        {
            return true;
        }
        else if (_nowPage == 1 && mData.textPage2 != string.Empty)
        {
            return true;
        }
        else if (_nowPage == 2 && mData.textPage3 != string.Empty)
        {
            return true;
        }

        return false;
    }




    public override void OnClickBackButtonCantUse()
    {
        BaseUIManager.Instance.OnClickBackInTutorial();
        base.OnClickBackButtonCantUse();
    }



}

/// <summary>
/// onClose is stored in the inherited OnClose. OnOpen is invoked by PuzzleTutorialWindow once its
/// open animation ends.
/// </summary>
public class ToTutorialWindowArg : WindowParameter
{
    /// <summary>
    /// TutorialTextMasterの「id」
    /// </summary>
    public int ID { get; private set; }

    public NoParameterDel OnOpen;

    public ToTutorialWindowArg(int iD, NoParameterDel onClose = null, NoParameterDel onOpen = null)
    {
        ID = iD;
        OnOpen = onOpen;
        OnClose = onClose;
    }
}
