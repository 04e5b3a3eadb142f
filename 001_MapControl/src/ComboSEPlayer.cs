/*
 * Plays rising piece-delete sounds for deletions that come close together. OnPieceDelete picks the
 * sound from the current combo count and restarts a one-second timer. Update, called each frame,
 * resets the count once that timer runs out.
 */
using UnityEngine;

public class ComboSEPlayer
{
    int now_combo;
    float _resetTime;
    float lastDeleteTime;
    readonly float _resetMaxTime = 1.0f;
    readonly float minTime = 0.006f;
    public ComboSEPlayer()
    {
    }
    public void Update()
    {
        // At rest the timer sits at 0, so each frame pushes it below zero and sets the count back
        // to 0.
        if (_resetTime >= 0.0f)
        {
            _resetTime -= Time.deltaTime;
            if (_resetTime < 0.0f)
            {
                _resetTime = 0.0f;
                now_combo = 0;
            }
        }
    }
    public void OnPieceDelete()
    {
        // A deletion within 0.006 s of the last counted one plays nothing and does not raise the
        // combo. Counts 0 to 4 each have their own sound; 5 or more all use PieceDelete_Comb5.
        if (Time.timeSinceLevelLoad - lastDeleteTime > minTime)
        {
            switch (now_combo)
            {
                case 0:
                    SoundManager.Instance.PlaySE(SE.PieceDelete, false);
                    break;
                case 1:
                    SoundManager.Instance.PlaySE(SE.PieceDelete_Comb1, false);
                    break;
                case 2:
                    SoundManager.Instance.PlaySE(SE.PieceDelete_Comb2, false);
                    break;
                case 3:
                    SoundManager.Instance.PlaySE(SE.PieceDelete_Comb3, false);
                    break;
                case 4:
                    SoundManager.Instance.PlaySE(SE.PieceDelete_Comb4, false);
                    break;
                default:
                    SoundManager.Instance.PlaySE(SE.PieceDelete_Comb5, false);
                    break;
            }
                
            _resetTime = _resetMaxTime;
            now_combo++;
            lastDeleteTime = Time.timeSinceLevelLoad;
        }
    }
}
