using System;
using UnityEngine;

/// <summary>
/// Google Play Games achievements. PlayerPrefs[LOGIN] is the sign-in state: LOGIN itself while signed
/// in, LOGOUT after a sign-out. An achievement earned while signed out, or not accepted by the
/// service, is kept in PlayerPrefs and sent again by CommitLocalAchievements after a sign-in.
/// The ids of the service's console are not in the code; the names below stand in for them.
/// </summary>
public static class Achivement
{
    public const string LOGIN = "gpg_login";
    public const string LOGOUT = "gpg_logout";

    private const string KEY_LOCAL = "gpg_localAchievements";
    private const char SEPARATOR = ',';

    public static void ScoreClear(int score)
    {
        Unlock("score_" + score);
    }

    public static void StageClear(int stageId)
    {
        Unlock("stage_" + stageId);
    }

    public static void PurchaseCat(int charaId)
    {
        Unlock("cat_" + charaId);
    }

    public static void CommitLocalAchievements()
    {
        string[] ids = PlayerPrefs.GetString(KEY_LOCAL).Split(new[] { SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
        PlayerPrefs.DeleteKey(KEY_LOCAL);
        foreach (string id in ids)
        {
            Unlock(id);
        }
    }

    private static void Unlock(string id)
    {
        if (PlayerPrefs.GetString(LOGIN) != LOGIN)
        {
            Keep(id);
            return;
        }
        Social.ReportProgress(id, 100.0, (bool success) =>
        {
            if (!success) Keep(id);
        });
    }

    private static void Keep(string id)
    {
        string saved = PlayerPrefs.GetString(KEY_LOCAL);
        if (Array.IndexOf(saved.Split(SEPARATOR), id) >= 0) return;
        PlayerPrefs.SetString(KEY_LOCAL, saved.Length == 0 ? id : saved + SEPARATOR + id);
    }
}
