/*
 * Shows a coin-bag effect with a counter, and flies a coin into it for each bomb passed to
 * AddCoin. ShowCoinBag must run first: it creates the effect, animator and text, and seeds the
 * count from the first reward coins. HideCoinBag stops the effect, after which AddCoin does
 * nothing.
 */
using UnityEngine;
using System.Collections;

public class LastBounsCoinEffectCtrl {
    private EffectBase effect;
    private Animator effectAni;
    private TextMesh text;
    private int coinCount;

    public void AddCoin(BasePiece2 bomb) {
        // AddCoin is ignored before ShowCoinBag and after HideCoinBag.
        if (effect == null)
            return;
        FlyToEffectBase fly = EffectManager.Instance.PlayAndGet<FlyToEffectBase> (
                                  EffectManager.Name.LastBouns_Coin,
                                  bomb.transform.position);
        // The count and text change only when the flying coin reaches the number, not when AddCoin
        // is called.
        fly.SetTarget (text.transform.position, () => {
            effectAni.Play ("CoinIn");
            coinCount++;
            text.text = coinCount.ToString ();
            SingletonDontDestroyMonoBehaviour<SoundManager>.Instance.PlaySE (SE.GetCoin, true);
        });
    }

    public IEnumerator ShowCoinBag () {
        PuzzleUIManager.Instance.Main.HideUIWhenLastBounsPlaying ();
        effect = EffectManager.Instance.PlayAndGet (EffectManager.Name.LastBouns_CoinBag, Vector3.zero);
        effectAni = effect.GetComponent<Animator> ();
        text = Helper.FindChild<TextMesh> (effect, "Number");
        coinCount = SingletonDontDestroyMonoBehaviour<DataManager>.Instance.MapToPuzzleData.GetFirstRewardCoin ();
        text.text = coinCount.ToString ();
        effectAni.Play ("PuzzleClearCoinAnimation");
        SingletonDontDestroyMonoBehaviour<SoundManager>.Instance.PlaySE (SE.GetCoin, true);
        // The coroutine's caller resumes one second after the bag animation starts.
        yield return new WaitForSeconds (1);
    }

    public void HideCoinBag () {
        if (effect != null) {
            effect.StopImmediately ();
            effect = null;
        }
        effectAni = null;
    }

}
