/*
 * One recycled row of the endless list: it holds the index and entry it shows, moves by the
 * distance the list hands it, and once it has left the viewport rebinds itself to the entry
 * onePageCount+1 places away and jumps to the opposite edge. It also tells the list whether it has
 * been pushed past the first or last entry, and raises click events. Init must run before any
 * position-based member, since they read the cached RectTransform.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndlessListItem : MonoBehaviour {
    /// <summary>
    /// UpOut: rows pushed up past the last entry; DownOut: rows pulled down past the first.
    /// </summary>
    public enum OutStatus { None, UpOut, DownOut, }
    protected int dataIndex;

    public delegate void OnClickDel(EndlessListItem item);
    public delegate void OnLongTapDel(int index);
    public OnLongTapDel OnLongTap;
    public OnClickDel OnClick;

    public delegate void OnItemDataSwitchDel(int dataIndex);
    public OnItemDataSwitchDel OnLastItemDataSet;

    public Vector2 anchoredPosition {
        get { return this.RectTransform.anchoredPosition; }
    }


    /// <summary>
    /// このItemの矩形情報
    /// </summary>
    public RectTransform RectTransform {
        get; set;
    }

    /// <summary>
    /// このItemが表すデータのインデックス
    /// </summary>
    public int DataIndex {
        get { return this.dataIndex; }
    }

    /// <summary>
    /// このItemが表すデータ
    /// </summary>
    public EndlessListItemData Data {
        get; set;
    }
   
    public virtual void Init() {
        this.RectTransform = GetComponent<RectTransform> ();
    }

    /// <summary>
    /// Lerp with 0.99 covers 99% of the gap in one call, e.g. from 0 toward 100 it ends at 99.
    /// </summary>
    public void Back(float targetY)
    {
        float y = this.RectTransform.anchoredPosition.y;
        y = Mathf.Lerp(y, targetY, 0.99f);
        this.RectTransform.anchoredPosition = new Vector2(anchoredPosition.x, y);
    }

	public virtual EndlessListItem.OutStatus IsOut_ItemLessThenOnePage( float outLimitDis, float viewportWidth, int allDatasCount, float itemHeight) {
		float y = this.RectTransform.anchoredPosition.y;
		// Rest position of the last entry, e.g. 4 entries of 100 give 300; the bounds are 0 at the
		// top and -ymax at the bottom, widened by the limit.
		float ymax = itemHeight * (allDatasCount -1);
		if (y - outLimitDis  > 0)
		{
			return EndlessListItem.OutStatus.UpOut;
		}
		if (y + outLimitDis < -ymax)
		{
			return EndlessListItem.OutStatus.DownOut;
		}
		return EndlessListItem.OutStatus.None;
	}

    /// <summary>
    /// 枠外に飛んで行ったかどうか
    /// </summary>
    /// <param name="viewportHeight"></param>
    /// <returns></returns>
	public virtual EndlessListItem.OutStatus IsOut( float outLimitDis, float viewportHeight, int onePageCount, int allDatasCount) {
		float y = this.RectTransform.anchoredPosition.y;

		// Out only when past an edge by the limit with no entry to wrap to; with 6 per page and 10
		// entries, row 5 above the top would need entry 12, so it reports UpOut.
		if (y - outLimitDis > RectTransform.rect.height)
		{
			if( IsIndexOut( dataIndex + onePageCount + 1, allDatasCount)){
				return EndlessListItem.OutStatus.UpOut;
			}
		}
		else if (y + outLimitDis < -viewportHeight)
		{
			if( IsIndexOut( dataIndex - (onePageCount+1), allDatasCount)){
				return EndlessListItem.OutStatus.DownOut;
			}
		}

		return EndlessListItem.OutStatus.None;
	}

    /// <summary>
    /// 枠外に飛んで行ったかどうかをチェックし、そうだったら移動する
    /// </summary>
    /// <param name="viewportHeight"></param>
	public virtual void PBLIUpdate( 
            float moveDis, 
            float viewportHeight, 
            int onePageCount, 
            List<EndlessListItemData> allDatas) {

        if( moveDis == 0)
        {
            return;
        }

		// The wrap check uses the position before this frame's move: a row more than one row above
		// the top drops by viewportHeight plus its height (700 for 6 rows of 100) and shows the
		// entry 7 places on, a row below the viewport rises by the same amount and shows 7 places
		// back, and at either end of the entries it stays put.
		float y = this.RectTransform.anchoredPosition.y;

        // 動的リストは データが可変長である
		if( y > RectTransform.rect.height)
		{
			if( !IsIndexOut( dataIndex + (onePageCount+1), allDatas.Count))
			{
				y += -( viewportHeight + RectTransform.rect.height);
                UpdateData( allDatas, dataIndex + (onePageCount+1));

                // Raised only for wraps onto later entries, with the newly shown index.
                if (OnLastItemDataSet != null)
                {
                    OnLastItemDataSet(this.DataIndex);
                }
                
			}
		} else if( y < -viewportHeight){
			if( !IsIndexOut( dataIndex - onePageCount - 1, allDatas.Count)){
				y += viewportHeight + RectTransform.rect.height;
                UpdateData( allDatas, dataIndex - (onePageCount+1));                
			}
		}

        this.RectTransform.anchoredPosition = new Vector2( this.anchoredPosition.x, y + moveDis);
    }

    public virtual void SetData(EndlessListItemData data, int dataIndex) {
        this.dataIndex = dataIndex;
        this.Data = data;
    }
    
    /// <summary>
    /// An out-of-range index is wrapped once by the entry count, e.g. with 10 entries 12 becomes 2
    /// and -3 becomes 7.
    /// </summary>
    public void UpdateData( List<EndlessListItemData> allDatas, int newDataIndex) {
        this.dataIndex = newDataIndex;

        if (DataIndex < 0) {
            dataIndex += allDatas.Count;
        } else if (DataIndex >= allDatas.Count) {
            dataIndex -= allDatas.Count;
        }

        EndlessListItemData targetData = allDatas [DataIndex];
        this.SetData(targetData, DataIndex);
    }


    /// <summary>
    /// Passes this row to the OnClick handlers, the list's click handler among them when attached.
    /// </summary>
    public void OnClickItem()
    {
        if (this.OnClick != null) {
            OnClick(this);
        }
    }


	protected bool IsIndexOut(int dataIndex, int allDatasCount)
	{
		if(dataIndex < 0)
		{
			return true;
		}
		if( dataIndex >= allDatasCount)
		{
			return true;
		}
		return false;
	}
}
