/*
 * Confirmation window for buying one game item with coins. On open it looks up the
 * PaymentListItemData whose obj_id equals the item's numeric value and shows that entry's icon,
 * amount, price and text. Buy first checks the coin balance through CheckBuy, then sends the
 * purchase; on success it closes and, after a short delay, shows a dialog whose OK runs the
 * caller's OnBuySuccess. ToItemPurchasePara carries the item and that callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemPurchaseWindow : WindowBase
{

    [SerializeField]
    Image icon;
    [SerializeField]
    Text itemCount;
    [SerializeField]
    Text itemValue;
    [SerializeField]
    Text itemText;

    ToItemPurchasePara para;
    PaymentListItemData itmeData;

    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        base.OnOpenBeforeAni(p);
        // Uses `as`, so a parameter of any other type leaves para null.
        para = p as ToItemPurchasePara;

        icon.sprite = ResourcesLoader.Instance.
            LoadSprite(PuzzleBaseSetting.ItemSpritePath(para.Item));

        // Matches on (int)para.Item; itmeData is used again by CheckBuy for the price.
        itmeData = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.
            GetDataFromList<PaymentListItemData>(
            (PaymentListItemData _data) =>
            {
                return _data.obj_id == (int)para.Item;
            });

        itemCount.text = "x" + itmeData.obj_value;
        itemValue.text = itmeData.purchase_value.ToString();
        itemText.text = itmeData.info;
    }

    public void OnClick_Buy()
    {
        if (!CheckBuy()) return;
        Connections conect = new Connections();
        conect.BuyItem(para.Item,
                  (b, isError) =>
                  {
                      // On an error or a false result the window stays open and nothing more
                      // happens.
                      if (isError || !b) return;
                      CloseWindow();
                      // The result dialog opens 0.2 seconds after CloseWindow, through AutoTimer.
                      StaticMonoBehaviour<AutoTimer>.Instance.AddDelay(
                          0.2f,
                          () =>
                          {
                              ToTextWindowPara textPara =
                                  new ToTextWindowPara(
                                      "アイテム購入",
                                      "購入しました",
                                      TextWindowType.ButtonOK,
                                      () =>
                                      {
                                          if (para.OnBuySuccess != null)
                                          {
                                              para.OnBuySuccess();
                                              // Cleared after the first run, so the callback fires
                                              // at most once per window parameter.
                                              para.OnBuySuccess = null;
                                          }
                                      });
                              BaseUIManager.Instance.
                              Open<TextWindow>(textPara);
                          }
                          );
                  });
    }

    public void OnClick_Close()
    {
        CloseWindow();
    }

    bool CheckBuy()
    {
        var user = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.
            GetData<UserInfo>();
        // Example: 50 coins against a price of 100 shows the shortage dialog, whose OK opens the
        // credit purchase window, and returns false; equal amounts pass.
        if (user.coin < itmeData.purchase_value)
        {
            //コインが足りないストア案内をせよ！
            ToTextWindowPara param =
                new ToTextWindowPara("アイテム購入", "コインが足りません",
                                    TextWindowType.ButtonOK, () =>
                                    {
                                        BaseUIManager.Instance.
                                        OpenPurchaseWindow(ObjKind.KIND_CREDIT);
                                    });
            BaseUIManager.Instance.
           Open<TextWindow>(param);
            return false;
        }
        return true;
    }
}

public class ToItemPurchasePara : WindowParameter
{
    /// <summary>
    /// A public field, so the success handler can null it after use.
    /// </summary>
    public NoParameterDel OnBuySuccess;

    public ToItemPurchasePara(Item item, NoParameterDel OnBuySuccess)
    {
        this.Item = item;
        this.OnBuySuccess = OnBuySuccess;
    }
    public Item Item { get; private set; }
}
