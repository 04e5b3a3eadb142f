using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a number with digit sprites: child i is the i-th digit from the right (child 0 the ones)
/// and draws it with its Image (HUD) or SpriteRenderer (on a piece); unused places are hidden.
/// With isAni the shown number counts up or down to the new value over aniTime seconds.
/// </summary>
public class SpriteNumber : MonoBehaviour
{
    /// <summary>
    /// Sprites of the digits 0 to 9.
    /// </summary>
    [SerializeField]
    private Sprite[] numberSprites;

    [SerializeField]
    private float aniTime = 0.5f;

    private int shownValue;
    private int aniFromValue;
    private float aniElapsed = -1f;

    /// <summary>
    /// The value last set, even while the shown number is still counting towards it.
    /// </summary>
    public int CurrentValue { get; private set; }

    public void SetValue(int value, bool isAni = true)
    {
        CurrentValue = value;
        if (isAni && aniTime > 0f)
        {
            aniFromValue = shownValue;
            aniElapsed = 0f;
        }
        else
        {
            aniElapsed = -1f;
            Show(value);
        }
    }

    private void Update()
    {
        if (aniElapsed < 0f)
            return;

        aniElapsed += Time.deltaTime;
        float t = Mathf.Clamp01(aniElapsed / aniTime);
        Show(Mathf.RoundToInt(Mathf.Lerp(aniFromValue, CurrentValue, t)));
        if (t >= 1f)
            aniElapsed = -1f;
    }

    private void Show(int value)
    {
        shownValue = value;
        string digits = value.ToString();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform place = transform.GetChild(i);
            bool isUsed = i < digits.Length;
            place.gameObject.SetActive(isUsed);
            if (!isUsed)
                continue;

            int digit = digits[digits.Length - 1 - i] - '0';
            Sprite sprite = digit >= 0 && digit < numberSprites.Length ? numberSprites[digit] : null;

            Image image = place.GetComponent<Image>();
            if (image != null)
                image.sprite = sprite;

            SpriteRenderer sr = place.GetComponent<SpriteRenderer>();
            if (sr != null)
                sr.sprite = sprite;
        }
    }
}
