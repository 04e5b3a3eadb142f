/*
 * Effect whose sprite depends on the current puzzle category read from DataManager.
 */
using UnityEngine;

public class ContinueEffect : EffectBase {

    [SerializeField]
    Sprite _time;

    [SerializeField]
    Sprite _moveCount;

    [SerializeField]
    SpriteRenderer _sr;

    public override void Init(EffectManager.Name _name, float liveTime, float callbackTime) {
        // CatPuzzle shows the _time sprite and every other category shows _moveCount; this is set
        // before base.Init, which deactivates the object.
        if (SingletonDontDestroyMonoBehaviour<DataManager>.Instance.MapToPuzzleData.PCategory == PuzzleCategory.CatPuzzle) {
            _sr.sprite = _time;
        } else {
            _sr.sprite = _moveCount;
        }
        base.Init(_name, liveTime, callbackTime);
    }
}
