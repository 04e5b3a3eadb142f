/*
 * Three-choice prompt: OnReview shows the rating UI through RatingUtil and stores COMMIT in
 * LocalData.ReviewStatus, OnCancel stores DENY, and OnSkip only closes without changing the stored
 * status.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapCerberusWindow : WindowBase
{
    #region Constants

    #endregion Constants

    #region Private Members

    #endregion Private Members

    #region Public Members
    #endregion Public Members

    #region WindowBase overrides

    protected override void OnOpenBeforeAni(WindowParameter par)
    {
        base.OnOpenBeforeAni(par);
    }

    public void OnReview()
    {
        RatingUtil.RequestUI();
        LocalData.ReviewStatus = REVIEW_TYPE.COMMIT;
        CloseWindow();
    }

    public void OnSkip()
    {
        CloseWindow();
    }

    public void OnCancel()
    {
        LocalData.ReviewStatus = REVIEW_TYPE.DENY;
        CloseWindow();
    }

    #endregion WindowBase overrides
}
