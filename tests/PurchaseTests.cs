using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using AndroidBilling;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>The shops from the Map: the age question, the store stand-in's purchases (cancelled unless a
    /// test lets them through), the receipts kept until consumed, the server's grants and refusals; the
    /// rewarded advert of the task window.</summary>
    public class PurchaseTests : Play
    {
        /// <summary>A new player on the Map, as the title's buttons make one.</summary>
        void NewPlayerOnMap()
        {
            NewPlayer();
            // NewPlayer only begins the way to the Map; this waits until the Map is usable.
            WaitForTheMap();
        }

        /// <summary>The game closed and started again: the same player logs in.</summary>
        void Restart()
        {
            StartAgain();
            WaitForTheMap();
        }

        void WaitForTheMap()
        {
            // RunUntil is given 1500 as its limit and returns whether the condition held.
            // Asserting it fails the test if the main window never reaches CanOpenWindow.
            Assert.True(Engine.RunUntil(() => MapUIManager.Instance != null && MapUIManager.Instance.GetWindow<MapMainWindow>() != null
                && MapUIManager.Instance.GetWindow<MapMainWindow>().StateMain == MapMainWindow.State.CanOpenWindow, 1500));
        }

        void OpenCoinShop()
        {
            // With the flag already set, the add-coin button opens the shop without the age
            // question.
            LocalData.IsAgeConfirm = true;
            Run("click MapMainWindow.OnClick_AddCoin", "wait 2");
        }

        string ScreenNow()
        {
            // Screen collects every command's output. Clearing it first means the returned text
            // holds only this dump, so DoesNotContain checks are not matched against earlier
            // screens.
            Screen.GetStringBuilder().Clear();
            Run("screen");
            return Screen.ToString();
        }

        int Coins
        {
            get { return DataManager.Instance.GetData<UserInfo>().coin; }
        }

        List<ReceiptInfo> Receipts
        {
            // Each read asks the billing manager again, so the count reflects the stored receipts
            // at that moment.
            get { return AltaviaBillingManager.GetInstance().receiptCheck(); }
        }

        public override void Dispose()
        {
            // The flag is static and outlives this instance. It is reset before base.Dispose,
            // which asserts on engine exceptions and may throw.
            NativeBillingUtil.PurchasesGoThrough = false;
            base.Dispose();
        }

        [Fact]
        public void APurchaseIsCancelledByTheStoreUnlessLetThroughThenTheServerGrantsItAndTheReceiptGoesWithTheConsume()
        {
            NewPlayerOnMap();
            // The age flag is not preset here; the first text window is answered with OK, and the
            // shop still opens, as the checks below show.
            Run("click MapMainWindow.OnClick_AddCoin", "frames 5", "click TextWindow.OnClick_OK", "wait 2");
            string shop = ScreenNow();
            Assert.Contains("Item4 [bg_sale, ItemBuyCoin]\n          Sale\n            txtSale [\"50％割引\"]", shop);
            Assert.Contains("Item5 [bg_normal, ItemBuyCoin]\n          iconCoin [coin3000]\n          valueCoin [\"3,000\"]\n          valuePrice [\"￥3,600\"]", shop);
            Run("click ItemBuyCoin#2.OnClick_Buy", "wait 2");
            Assert.Contains("text [\"キャンセルしました\"]", ScreenNow());
            Assert.Equal(1000, Coins);

            NativeBillingUtil.PurchasesGoThrough = true;
            Run("click TextWindow.OnClick_OK", "wait 1", "click ItemBuyCoin#2.OnClick_Buy");
            // Once let through, the receipt is stored when the store answers. After the server
            // grants and the purchase is consumed it is gone, and the coins reach 1000 + 500 =
            // 1500.
            Assert.True(Engine.RunUntil(() => Receipts.Count == 1, 30));
            Run("wait 3");
            Assert.Empty(Receipts);
            Assert.Contains("Contents [\"500コインを / 購入しました\"]", ScreenNow());
            Assert.Equal(1500, Coins);
        }

        [Fact]
        public void ABoughtVipTicketIsUsedAndItsRewardsAndTheFortuneBonusFollow()
        {
            NewPlayerOnMap();
            LocalData.IsAgeConfirm = true;
            // OnClick_Change with false switches the VIP window to the view whose price is checked
            // next.
            Run("click MapMainWindow.OnClick_Menu", "wait 1", "click MapMenuWindow.OnClick_Vip", "wait 2", "click MapVipWindow.OnClick_Change false", "frames 2");
            Assert.Contains("m_Text [\"￥1,200\"]", ScreenNow());
            NativeBillingUtil.PurchasesGoThrough = true;
            // After the purchase, the reward windows come one after another; each must be closed
            // with its own OK before the next is shown.
            Run("click MapVipWindow.OnClick_BuyVip", "wait 4");
            Assert.Contains("Contents [\"新しい猫が島にやってきたよ！\"]", ScreenNow());
            Run("click TextAndPictWindow.OnClick_OK", "wait 1");
            Assert.Contains("txtComent [\"カラーボム×5 / プレゼント！\"]", ScreenNow());
            Run("click TextAndSomePictsWindow.OnClick_OK", "wait 1");
            Assert.Contains("VIP期間：残り30日", ScreenNow());
            Run("click TextWindow.OnClick_OK", "wait 1");
            Assert.Contains("txtTap [\"VIP特典 / 毎日2回選べるよ！\"]", ScreenNow());
            Assert.Empty(Receipts);
        }

        [Fact]
        public void AVipReceiptLeftByAnEarlierRunIsGrantedAtTheNextShopOpenAndOneMadeByHandGetsNothing()
        {
            NewPlayerOnMap();
            LocalData.IsAgeConfirm = true;
            Run("click MapMainWindow.OnClick_Menu", "wait 1", "click MapMenuWindow.OnClick_Vip", "wait 2");
            NativeBillingUtil.PurchasesGoThrough = true;
            Run("click MapVipWindow.OnClick_BuyVip");
            // The game closes once the store has answered, before the server heard of the purchase.
            Assert.True(Engine.RunUntil(() => Receipts.Count == 1, 30));
            // A coin receipt made by hand beside it, signed as a key-less check would take it.
            string forged = "{\"orderId\":\"GPA.HAND-0001\",\"productId\":\"android_coin_100\",\"purchaseState\":0}";
            // The receipt file is rewritten as a list of dictionaries with the keys id, recipt and
            // signature. It holds the pending VIP receipt plus a hand-made coin receipt whose
            // signature is the base64 SHA-256 of its text, and is saved through
            // EncryptionManager.savaData.
            List<object> file = Receipts.Select(r => (object)new Dictionary<string, object> { { "id", r.getProductId() }, { "recipt", r.getReceipt() }, { "signature", r.getSignatureAndroid() } }).ToList();
            file.Add(new Dictionary<string, object> { { "id", "android_coin_100" }, { "recipt", forged }, { "signature", Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(forged))) } });
            EncryptionManager.GetInstance().savaData(MiniJSON.Json.Serialize(file), Application.persistentDataPath + "/reciept.bytes");
            Restart();
            OpenCoinShop();
            Assert.Contains("text [\"受け取り未完了の / コインがある可能性があります / サーバに問い合わせを行います\"]", ScreenNow());
            Run("click TextWindow.OnClick_OK", "wait 2");
            // After the server query, only the hand-made receipt is left: the VIP one was granted
            // and deleted, the coin one was not granted, and the coins stay at 1000.
            Assert.Equal(forged, Receipts.Single().getReceipt());
            Assert.Equal(1000, Coins);
        }

        [Fact]
        public void AReceiptTheServerAlreadyGrantedIsDeleted()
        {
            NewPlayerOnMap();
            OpenCoinShop();
            NativeBillingUtil.PurchasesGoThrough = true;
            Run("click ItemBuyCoin#1.OnClick_Buy");
            // The game closes after the server granted the coins, before the store consumed the purchase.
            Assert.True(Engine.RunUntil(() => Coins == 1100, 300));
            Assert.Single(Receipts);
            Restart();
            OpenCoinShop();
            Run("click TextWindow.OnClick_OK", "wait 2");
            Assert.Empty(Receipts);
            Assert.Equal(1100, Coins);
            // The receipt of a purchase already granted is deleted without paying again, so the
            // coins stay at 1100, and the shop is not left open.
            Assert.DoesNotContain("MapBuyCoinsWindow", ScreenNow());
        }

        [Fact]
        public void TheAgeQuestionOpensTheShopOnYesAndAsksAgainAfterANo()
        {
            NewPlayerOnMap();
            // Here the first text window is closed rather than confirmed, which leads to the age
            // question. Answering No keeps the flag false and the shop shut.
            Run("click MapMainWindow.OnClick_AddCoin", "frames 5", "click TextWindow.OnClick_Close", "wait 1", "click AgeConfirmWindow.OnClick_No", "wait 2");
            Assert.False(LocalData.IsAgeConfirm);
            Assert.DoesNotContain("MapBuyCoinsWindow", ScreenNow());
            Run("click MapMainWindow.OnClick_AddCoin", "frames 5");
            Assert.Contains("あなたのねんれいは / 20さいいじょうですか?", ScreenNow());
            Run("click TextWindow.OnClick_Close", "wait 1", "click AgeConfirmWindow.OnClick_Yes", "wait 2");
            Assert.True(LocalData.IsAgeConfirm);
            Assert.Contains("MapBuyCoinsWindow", ScreenNow());
        }

        [Fact]
        public void APackOverTheCoinLimitOrItsBuyingLimitIsRefusedBeforeTheStore()
        {
            NewPlayerOnMap();
            OpenCoinShop();
            // The coins are set 2999 below the maximum, so the 3000 pack (item 5) would pass it by
            // one. It is refused with the limit title before any store call, so no receipt
            // appears.
            DataManager.Instance.GetData<UserInfo>().coin = DataManager.Instance.MaxValueCoin - 2999;
            NativeBillingUtil.PurchasesGoThrough = true;
            Run("click ItemBuyCoin#5.OnClick_Buy", "frames 5");
            Assert.Contains("title [\"コイン所持上限\"]", ScreenNow());
            Assert.Empty(Receipts);
            // Item 4 is bought once here, and the next attempt to buy it is refused.
            Run("click TextWindow.OnClick_OK", "wait 1", "click ItemBuyCoin#4.OnClick_Buy", "wait 3", "click TextAndPictWindow.OnClick_OK", "wait 1");
            // The first-purchase pack (limit 1) is sold out now.
            Run("click ItemBuyCoin#4.OnClick_Buy", "frames 5");
            Assert.Contains("title [\"購入失敗\"]", ScreenNow());
        }

        [Fact]
        public void TheBillingModuleTakesOneRequestAtATimeAndRejectsAPurchaseWithAnotherPayload()
        {
            Run("scene Title", "frames 2");
            Assert.NotNull(PurchaseManager.instance);
            Run("frames 3");
            List<PurchaseResult> results = new List<PurchaseResult>();
            AltaviaBillingManager.GetInstance().itemPurchaseCallBack += results.Add;
            // The second request arrives while the first is still pending and is answered at once
            // with code -2.
            AltaviaBillingManager.GetInstance().itemPurchase("android_coin_100");
            AltaviaBillingManager.GetInstance().itemPurchase("android_coin_500");
            Assert.Equal(-2, results[0].getCode());
            // A store result is fed straight to the Android manager with the developer payload
            // "another". It is answered with -3 and nothing is stored.
            AltaviaAndroidBillingManager.GetInstance().onItemPurchaseResult("{\"result\": {\"mResponse\": 0, \"mMessage\": \"OK\"}, \"purchase\": "
                + "{\"mSku\": \"android_coin_100\", \"mPurchaseTime\": 0, \"mDeveloperPayload\": \"another\", \"mOriginalJson\": \"{}\", \"mSignature\": \"s\"}}");
            Assert.Equal(-3, results[1].getCode());
            Assert.Empty(Receipts);
        }

        /// <summary>Opens the task window and taps the advert task; its explanation comes the first two times.</summary>
        void WatchTheAdvert(bool explained)
        {
            Run("click MapMainWindow.OnClick_Task", "wait 1", "click TaskListItem.OnClick_Item", "wait 1");
            // Only the first two taps bring the explanation window, which needs an OK.
            if (explained) Run("click TextWindow.OnClick_OK", "wait 1");
            Run("wait 2");
        }

        [Fact]
        public void TheAdvertTaskPaysItsCoinsForAWatchedAdvertUpToTheDailyCount()
        {
            NewPlayerOnMap();
            WatchTheAdvert(true);
            Assert.Contains("Contents [\"ごほうびだよ / コイン×10\"]", ScreenNow());
            Assert.Equal(1010, Coins);
            Assert.Equal(1, LocalData.CountAdvertisement);
            // Visits 2 and 3 close the windows, load the Map scene again and watch once more; only
            // visit 2 still brings the explanation.
            for (int visit = 2; visit <= 3; visit++)
            {
                Run("click TextAndPictWindow.OnClick_OK", "click MapTaskWindow.OnClick_Close", "wait 1", "call SceneSwitch.ChangeScene Map", "wait 1.5");
                WaitForTheMap();
                WatchTheAdvert(visit == 2);
            }
            // Two a day (VIEW_AD_MAX_COUNT_PER_DAY): the third is refused.
            Assert.Equal(1020, Coins);
            // The second watch pays 1010 + 10 = 1020. The third pays nothing and the count stays
            // at 2.
            Assert.Equal(2, LocalData.CountAdvertisement);
        }

        [Fact]
        public void TheTitleSetsUpCrashReportsAndPushAndTellsTheCrashReportsOfAPause()
        {
            SmartBeat.SmartBeat.Calls.Clear();
            GrowthPush.Calls.Clear();
            Run("scene Title", "frames 2", "pause on");
            // Both modules' calls are recorded in order. "pause on" adds the final onPause true to
            // the crash-report calls.
            Assert.Equal(new[] { "init 12345678 true", "enableScreenshot", "enableLog", "enableDebugLog LogTag", "enableLogRedirect Unity", "onPause true" }, SmartBeat.SmartBeat.Calls);
            Assert.Equal(new[] { "Initialize YOUR_GROWTHPUSH_APP_ID YOUR_GROWTHPUSH_CREDENTIAL_ID Production", "RequestDeviceToken YOUR_SENDER_ID" }, GrowthPush.Calls);
        }

        [Fact]
        public void TheDebugPurchaseScreenMakesAButtonAProductAndItsPurchaseIsCancelled()
        {
            // The first Button click on this scene makes the product buttons, including the one
            // for android_coin_3000.
            Run("scene PurchaseTest", "frames 5", "click Button.OnPointerClick null", "wait 1");
            Assert.Contains("android_coin_3000\n        Text [\"android_coin_3000\"]", ScreenNow());
            GameObject.Find("android_coin_500").GetComponent<UnityEngine.UI.Button>().OnPointerClick(null);
            Run("wait 1");
            Assert.Equal(-1005, PurchaseManager.instance.m_PurchaseResult.getCode());
        }

        [Fact]
        public void ATapOnTheCatWhileTheGameLoadsShowsTheNextCat()
        {
            NewPlayer();
            // The wait ends when the active scene is Loading, with 600 as its limit.
            Assert.True(Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Loading", 600));
            // Once the scene has faded in.
            Run("wait 0.5");
            Assert.Contains("tmName [\"シロ\"]", ScreenNow());
            // A touch and release at the same point is a tap. It moves the loading screen from the
            // first cat's name to the next cat's text.
            Run("touch 320 568", "release 320 568");
            Assert.Contains("tmText [\"クロです。 / よろしくね\"]", ScreenNow());
        }
    }
}
