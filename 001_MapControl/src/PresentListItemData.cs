/// <summary>
/// プレゼントListItem用のデータ
/// ItemDataを継承しおり渡しやすくしている
/// </summary>
public class PresentListItemData : EndlessListItemData {

    public PresentListData presentListData;
    /// <summary>
    /// IsReceived starts false and ObjName empty, untouched by the constructor; ID, Kind and Obj
    /// read through presentListData.
    /// </summary>
    public bool IsReceived = false;
    public string ObjName = string.Empty;

    public PresentListItemData( PresentListData data) {
        this.presentListData = data;
    }

    public int ID { get { return this.presentListData.id; } }
    public int Kind { get { return this.presentListData.kind; } }

    public ObjData Obj { get { return this.presentListData.obj; } }
}
