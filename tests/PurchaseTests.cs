using System.IO;
using AndroidBilling;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>The shops from the Map: the age question, the store stand-in's purchases (cancelled unless a
    /// test lets them through), the receipts kept until consumed, the server's grants and refusals.</summary>
    public class PurchaseTests : Play
    {
        string ReceiptFile
        {
            get { return Path.Combine(DataPath, "reciept.bytes"); }
        }

        /// <summary>A new player on the Map, as the title's buttons make one.</summary>
        void NewPlayerOnMap()
        {
            StartServer();
            Run("scene Title", "frames 60", "click TitleMainWindow.OnClick_Start", "frames 30", "click TitleAgreeTermsWindow.OnClick_Agree",
                "frames 30", "click SexSelectWindow.OnClick_Sex 1", "frames 10", "click SexSelectWindow.OnClick_YesNo true");
            Assert.True(Engine.RunUntil(() => MapUIManager.Instance != null && MapUIManager.Instance.GetWindow<MapMainWindow>() != null
                && MapUIManager.Instance.GetWindow<MapMainWindow>().StateMain == MapMainWindow.State.CanOpenWindow, 1500));
        }

        string ScreenNow()
        {
            Screen.GetStringBuilder().Clear();
            Run("screen");
            return Screen.ToString();
        }

        public override void Dispose()
        {
            NativeBillingUtil.PurchasesGoThrough = false;
            base.Dispose();
        }

        [Fact]
        public void ABoughtPackIsGrantedByTheServerAndItsReceiptKeptUntilConsumed()
        {
            NewPlayerOnMap();
            Run("click MapMainWindow.OnClick_AddCoin", "frames 5", "click TextWindow.OnClick_OK", "wait 2");
            Assert.Contains("valueCoin [\"3,000\"]", ScreenNow());
            NativeBillingUtil.PurchasesGoThrough = true;
            Run("click ItemBuyCoin#2.OnClick_Buy");
            Assert.True(Engine.RunUntil(() => AltaviaBillingManager.GetInstance().receiptCheck().Count == 1, 30));
            Run("wait 3");
            Assert.Empty(AltaviaBillingManager.GetInstance().receiptCheck());
            Assert.Contains("Contents [\"500コインを / 購入しました\"]", ScreenNow());
            Assert.Equal(1500, DataManager.Instance.GetData<UserInfo>().coin);
        }
    }
}
