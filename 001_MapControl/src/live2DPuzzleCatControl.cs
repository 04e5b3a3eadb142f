using UnityEngine;

/// <summary>
/// Frame of the puzzle-screen Live2D cat next to the skill button; hidden while the skill cut-in
/// shows the cat, and the cat jumps in once Ready Go is over.
/// </summary>
public class live2DPuzzleCatControl : MonoBehaviour
{
    public void Show(bool isShow)
    {
        gameObject.SetActive(isShow);
    }

    public void PlayCatJumpInAnime()
    {
        Show(true);
        Live2DCharaManager.Instance.PlayAni(Live2DCharaManager.Ani_Cat_Start);
    }
}
