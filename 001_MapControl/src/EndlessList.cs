/*
 * Drives a vertically scrolling list that keeps at most onePageCount+1 row views and rebinds them
 * to entries as they scroll off one edge, so any number of entries can be shown with a fixed set
 * of objects. Drag events turn pointer movement into a signed speed, Update decays it each frame
 * and hands the resulting distance to every row, and each row decides for itself when to wrap and
 * which entry to show. CheckOut asks the rows whether the list has been pulled past either end;
 * that stops a fling and, once the drag ends, starts a per-frame rebound. Init must run before
 * entries are added, since it measures the row height and captures the click handler that new rows
 * receive.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 動的なScrollViewのRect部分 
/// (無限ループするスワイプの領域）
/// </summary>
public class EndlessList : MonoBehaviour,
	IBeginDragHandler,
	IEndDragHandler,
	IDragHandler,
	IPointerDownHandler
{
	/// <summary>
	/// Template row; clones are parented beside it, start from its local position and are spaced by
	/// its height.
	/// </summary>
	[SerializeField] protected GameObject itemPrefab;
    [SerializeField] private Scrollbar scrollbar;

	/// <summary>
	/// Height of one row, read from the template in Init; rows are spaced by exactly this amount.
	/// </summary>
	protected float itemHeight;

	/// <summary>
	/// Height the recycled rows cycle through, onePageCount rows, e.g. 6 rows of 100 units give
	/// 600.
	/// </summary>
	private float viewportHeight;
	/// <summary>
	/// Signed scroll speed in units per second; positive moves rows upward.
	/// </summary>
	protected float nowInertia;
    /// <summary>
    /// Attached to each row at creation, so rows made before Init or AddLongTapEvent do not get
    /// them.
    /// </summary>
    private EndlessListItem.OnClickDel onClick;
    private EndlessListItem.OnLongTapDel onLongTap;

	public EndlessListItem.OnItemDataSwitchDel OnLastItemDataSet;

	public delegate void OnItemCreateDel(EndlessListItem newItem);
	public OnItemCreateDel OnItemCreate;

    /// <summary>
    /// datas holds every entry; items holds the row views, which CreateItem only adds while
    /// datas.Count is at most onePageCount+1.
    /// </summary>
    protected List<EndlessListItemData> datas = new List<EndlessListItemData>();
	protected List<EndlessListItem> items = new List<EndlessListItem>();


    public List<EndlessListItemData> Datas {
        get {
            return datas;
        }
    }

    public List<EndlessListItem> Items {
        get {
            return items;
        }
    }

    [SerializeField] private RectTransform content;
    public RectTransform Content {
        get {return content;}
    }

	/// <summary>
	/// Rows visible per page; the pool holds one extra row so a row can wrap while the page stays
	/// filled.
	/// </summary>
	public int onePageCount = 6;

	/// <summary>
	/// Subtracted from the speed once per frame, not scaled by frame time, so a speed of 1400 stops
	/// after 140 frames.
	/// </summary>
	public float Resistance = 10f;
	public float ScrollSensitivity = 80f;
	public float MaxInertia = 1400f;

	/// <summary>
	/// Overscroll distance at which a fling is stopped; Rebound is the distance moved back per
	/// frame while not dragging.
	/// </summary>
	public float MaxOutDis = 80f;
	public float Rebound = 5f;

	protected Vector2 lastPos;
	private float downTime;
	protected bool isInDrag = false;

    #region Scrollbar

    public float BarMinSize = 0.1f;
    public float BarMaxSize = 0.9f;
    /// <summary>
    /// The scrollbar handle shrinks linearly toward BarMinSize as the entry count approaches this
    /// value.
    /// </summary>
    public int minSizeBarToItemCount = 30;

    /// <summary>
    /// Scroll distance accumulated since the scrollbar was last reset.
    /// </summary>
    private float nowDis;

    #endregion


    /// <summary>
    /// 初期化 時やデータ追加を行う（各々の派生クラスでされる）
    /// のに向けて、決まり切ったものをセットアップする(Initializer)
    /// </summary>
    /// <param name="onClick"></param>
    public virtual void Init(
        EndlessListItem.OnClickDel onClick
        )
    {
        this.onClick = onClick;
        // Without this measurement every row would be stacked at a spacing of zero.
        itemHeight = itemPrefab.GetComponent<RectTransform>().rect.height;

        viewportHeight = onePageCount * itemHeight;

        // Template to back
        itemPrefab.SetActive(false);

        // Stays hidden until ResetScrollbarWhenDataCountChange sees more than one page of entries;
        // this line and ClearAllItem need a scrollbar assigned.
        scrollbar.gameObject.SetActive(false);
    }

    public void AddLongTapEvent
    (
        EndlessListItem.OnLongTapDel onLongTap
    )
    {
        this.onLongTap = onLongTap;
    }
	// データを追加
    /// <summary>
    /// データ登録　してアイテムを作る処理
    /// </summary>
    /// <param name="data"></param>
	public void AddData(EndlessListItemData data)
	{
		// With onePageCount 6: the first six adds only create rows, the seventh creates the last
		// pooled row and resets positions and scrollbar, and from the eighth on no row is created
		// and the list snaps back to the top showing entries 0 to 6.
		datas.Add(data);

        // daysはすでに登録しているが表示するためのアイテムは１つ不足
        // アイテムを１つだけComを作成する
        // 新規作成だけで、ループや座標調整などをしなくていい
        // そのためデータ数はonePageCount+1までに到達
        if (datas.Count < onePageCount + 1) {
            CreateItem(data);
        }
        // 更に超えたら
        else if (datas.Count == onePageCount + 1) {
            CreateItem(data);
            ResetAllItemPosAndData();
        } else {
            ResetAllItemPosAndData();
        }
        nowInertia = 0;
	}

    /// <summary>
    /// データ登録　してアイテムを作る処理(UI更新を行わない)
    /// </summary>
    public void AddDataWithoutResetUI(EndlessListItemData data)
    {
        // Creates rows up to the pool size like AddData but never repositions rows or touches the
        // scrollbar; call ResetAllItemPosAndData afterwards to lay them out.
        datas.Add(data);

        if (datas.Count <= onePageCount + 1) {
            CreateItem(data);            
        }
        nowInertia = 0;
    }

	public void RemoveData(int dataIndex)
    {
        // Out-of-range indexes and a list with no rows are ignored.
        if (dataIndex < 0 || dataIndex >= datas.Count || items.Count == 0)
        {
            return;
        }

        datas.RemoveAt(dataIndex);
        // With fewer entries than rows, each remaining row is rebound to the entry at its own
        // index and surplus rows are destroyed without moving the rest; otherwise all rows are
        // rebound from entry 0 and returned to the top.
        if (datas.Count < items.Count)
        {
            for (int i = 0; i < items.Count ; i++)
            {
                if (i < datas.Count)
                {
                    items[i].SetData(datas[i], i);
                }
                else                    
                {
                    Destroy(items[i].gameObject);
                    items[i] = null;
                    items.RemoveAt(i);
                    //すでにアイテムは削除されたが、減らされるのでindexは増えないといけない
                    i--;
                }
            }
            ResetScrollbarWhenDataCountChange(datas.Count);
        }
        else
        {
            ResetAllItemPosAndData();
        }
    }

    /// <summary>
    /// データを登録して一つのアイテムを作る
    /// 新規作成
    /// </summary>
    protected virtual EndlessListItem CreateItem( EndlessListItemData data) {
		EndlessListItem newClone = null;

        newClone = Instantiate(itemPrefab).GetComponent<EndlessListItem>();
        newClone.Init();
        // Runs before SetData, so the new row can be prepared before it is bound.
        if (OnItemCreate != null) {
            OnItemCreate(newClone); //要素作成時の追加処理
        }

        // The index is datas.Count - 1, so the entry must already be in datas.
        newClone.SetData(data, datas.Count - 1);
        newClone.transform.SetParent(itemPrefab.transform.parent);
        newClone.transform.localPosition = itemPrefab.transform.localPosition;
        newClone.transform.localScale = Vector3.one;
        newClone.gameObject.SetActive(true);

        //アイテムのタッチイベント登録
        newClone.OnClick += onClick;
        newClone.OnLongTap += onLongTap;

        RectTransform rect = newClone.GetComponent<RectTransform>();
        Vector2 pos = rect.anchoredPosition;
        // Rows stack downward in creation order: the third row of height 100 sits at -200.
        pos.y = -(items.Count) * itemHeight;
        rect.anchoredPosition = pos;

        items.Add(newClone);

        return newClone;
    }




    /// <summary>
    /// Rebinds each row to its current entry and index, rerunning subclass SetData to redraw after
    /// entry contents change.
    /// </summary>
    public void RefreshAllItem() {
        foreach (EndlessListItem item in this.items) {
            item.SetData(item.Data, item.DataIndex);
        }
    }

	protected virtual void Update()
	{
        // No entries, nothing to scroll or rebound.
        if (datas.Count == 0)
        {
            return;
        }

		float moveDis = 0;

        // 慣性処理
		if( Mathf.Abs(nowInertia) > 0.0001f)
		{
            // Speed falls toward zero by Resistance while keeping its sign; this frame's distance
            // is speed times frame time, e.g. 1400 at 1/60 s is about 23 units.
            float inertia = Mathf.Abs(nowInertia);
            // If Resistance exceeds the speed, the speed stops at zero.
            inertia = Mathf.Max(0f, inertia - Resistance);
			nowInertia = inertia * GetSign(nowInertia);
			moveDis = this.nowInertia * Time.deltaTime;
		}
		else
		{
			// Residual speed under 0.0001 is snapped to zero.
			nowInertia = 0;
		}

        // どちらかの枠からの食み出しチェック
        EndlessListItem.OutStatus os = CheckOut(MaxOutDis);
        
        // 慣性時に範囲外に出た時はもう動けないのでゼロにする
        if( os != EndlessListItem.OutStatus.None)
        {
			// UpOut means rows are already pushed past the last entry, so further upward motion is
			// dropped; DownOut blocks downward motion the same way, while motion back toward the
			// entries is still allowed.
			if( os == EndlessListItem.OutStatus.UpOut && moveDis > 0)
			{
				moveDis = 0;
				nowInertia = 0;
			}
			else if( os == EndlessListItem.OutStatus.DownOut && moveDis < 0)
			{
				moveDis = 0;
				nowInertia = 0;
			}
		}

		// During a drag the user may overscroll; after release, rows are pulled back each frame
		// while still more than 11 units out.
		if( !isInDrag)
		{
			EndlessListItem.OutStatus os2 = CheckOut(1.1f * 10f);
			if( os2 != EndlessListItem.OutStatus.None)
			{
				ReboundUpdate(os2);
			}
		}

		// Every row gets the same distance so spacing is kept; each row wraps itself when it
		// leaves the viewport.
		if( moveDis != 0){
			for( int i=0; i<items.Count; i++)
			{
				items[i].PBLIUpdate( moveDis, viewportHeight, onePageCount, datas);
			}
            if (scrollbar != null && scrollbar.gameObject.activeSelf) {
                UpdateBarPos(moveDis);
            }
		}
	}

	/// <summary>
	/// Zeroes the speed and moves every row Rebound units back: UpOut moves rows down, DownOut
	/// moves them up, and the scrollbar follows.
	/// </summary>
	protected virtual void ReboundUpdate(EndlessListItem.OutStatus os)
	{
		this.nowInertia = 0f;
		if(os == EndlessListItem.OutStatus.UpOut){
			for( int i=0; i<items.Count; i++)
			{
				items[i].PBLIUpdate( -Rebound, viewportHeight, onePageCount, datas);
			}
            UpdateBarPos(-Rebound);
		} else {
			for( int i=0; i<items.Count; i++)
			{
				items[i].PBLIUpdate( Rebound, viewportHeight, onePageCount, datas);
			}
            UpdateBarPos(Rebound);
		}
	}

	/// <summary>
	/// Returns the status of the first row found out of range, or None. With fewer entries than a
	/// full pool rows never wrap, so fixed bounds apply; otherwise a row only counts as out when no
	/// entry exists to wrap it to.
	/// </summary>
	protected virtual EndlessListItem.OutStatus CheckOut(float outLimitDis)
	{
		EndlessListItem.OutStatus os = EndlessListItem.OutStatus.None;

		if( datas.Count < onePageCount+1){
			for( int i=0; i<items.Count; i++)
			{
				os = items[i].IsOut_ItemLessThenOnePage( outLimitDis, viewportHeight, datas.Count, itemHeight);
				if(os != EndlessListItem.OutStatus.None)
				{
					break;
				}
			}
		} else {
			for( int i=0; i<items.Count; i++)
			{
				os = items[i].IsOut( outLimitDis, viewportHeight, onePageCount, datas.Count);
				if(os != EndlessListItem.OutStatus.None)
				{
					break;
				}
			}
		}

		return os;
	}


	#region EventRegion

	/// <summary>
	/// UI Event (タッチイベントに対する処理) の実装 UI内の範囲で起こる処理
	/// </summary>

	public void OnBeginDrag( PointerEventData eventData)
	{
		// Recorded so OnDrag measures the first movement from here.
		this.lastPos = eventData.position;
		this.isInDrag = true;
	}

	public void OnEndDrag( PointerEventData eventData)
	{
		if( this.nowInertia > MaxInertia){
			this.nowInertia = MaxInertia;
		}
		if( this.nowInertia < -MaxInertia){
			this.nowInertia = -MaxInertia;
		}

		// Clearing the flag lets Update start the rebound.
		this.isInDrag = false;
	}

	public virtual void OnDrag( PointerEventData eventData)
	{
        // Speed is the pointer's vertical movement since the last drag event times
        // ScrollSensitivity, e.g. 5 px gives 400 and 20 px gives 1600, clamped to 1400.
        this.nowInertia = (eventData.position.y - this.lastPos.y) / Screen.height;
        this.nowInertia = nowInertia * Screen.height; //RootのRenderModeがOverlayでが解像度で割った値が入っているので、もう一度解像度をかける
		this.nowInertia = nowInertia * ScrollSensitivity;

		if (this.nowInertia > MaxInertia) {
			this.nowInertia = MaxInertia;
		}
		if (this.nowInertia < -MaxInertia) {
			this.nowInertia = -MaxInertia;
		}

		// Only new movement counts next time; the speed from the last event carries on as the
		// fling after release.
		this.lastPos = eventData.position;
	}

    public void OnPointerDown( PointerEventData eventData)
    {
        // Touching the list stops a fling at once.
        this.nowInertia = 0;
    }
		
	/// <summary>
	/// Returns 1, -1 or 0, so zero speed stays zero.
	/// </summary>
	protected float GetSign( float f)
	{
		if( f > 0)
		{
			return 1f;
		}
		if( f < 0)
		{
			return -1f;
		}
		return 0f;
	}


    #endregion
    /// <summary>
    /// Places row i at -i*itemHeight bound to entry i, the top of the list, and resets the
    /// scrollbar; needs at least as many entries as rows.
    /// </summary>
    public virtual void ResetAllItemPosAndData()
    {
        nowInertia = 0f;
        for (int i = 0; i < items.Count ; i++)
        {
            items[i].SetData(datas[i], i);
            items[i].RectTransform.anchoredPosition = new Vector2(items[i].RectTransform.anchoredPosition.x, -i * itemHeight);
        }

        ResetScrollbarWhenDataCountChange (datas.Count);
	}

    /// <summary>
    /// Destroys all rows and clears both lists; rows can then be built again with AddData.
    /// </summary>
    public void ClearAllItem()
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] != null)
            {
                Destroy(items[i].gameObject);
                items[i] = null;
            }
        }


        datas.Clear();
        items.Clear();
        scrollbar.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns a copy sorted by world y, highest on screen first; Items keeps creation order.
    /// </summary>
    public List<EndlessListItem> GetItemsSortByY()
    {
        List<EndlessListItem> items = new List<EndlessListItem>(Items);
        items.Sort(new EndlessListItemSort());
        return items;
    }

    private class EndlessListItemSort : IComparer<EndlessListItem> {
        public int Compare(EndlessListItem x, EndlessListItem y) {
            // The difference is truncated to int, so rows less than one unit apart compare as
            // equal.
            return (int)(y.transform.position.y - x.transform.position.y);
        }
    }

    /// <summary>
    /// Hidden when one page holds every entry; otherwise size is 1 - count/minSizeBarToItemCount
    /// clamped, so 12 entries give 0.6, 7 give about 0.77 and 40 give 0.1, and value and nowDis
    /// restart at 0.
    /// </summary>
    private void ResetScrollbarWhenDataCountChange(int dataCount) {
        if (scrollbar == null) {
            return;
        }
        if (dataCount <= onePageCount) {
            scrollbar.gameObject.SetActive(false);
            return;
        }

        float tmp = (float)datas.Count / minSizeBarToItemCount;
        scrollbar.size = Mathf.Clamp(1 - tmp, this.BarMinSize, this.BarMaxSize);
        scrollbar.gameObject.SetActive(true);
        scrollbar.value = 0;
        nowDis = 0;
    }

    /// <summary>
    /// Value is distance scrolled over the scrollable length, e.g. 10 entries of height 100 with 6
    /// per page give 400, so 200 units scrolled sets 0.5.
    /// </summary>
    private void UpdateBarPos(float moveDis) {
        float outDis = (datas.Count - onePageCount) * itemHeight;//リストがループ開始するまでのDis
        nowDis += moveDis;
        scrollbar.value = nowDis / outDis;
    }

}
