/*
 * Handles sign-in to Google Play Games services and opens its achievements screen. The login state
 * is kept in PlayerPrefs, and the window restores its buttons from that saved value each time it
 * opens. The login button either authenticates or signs out, depending on the saved state, and a
 * successful sign-in commits locally stored achievements. A static entry point lets a logout
 * reported from elsewhere reset the open window's UI.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class PlayGameWindow : WindowBase
{
    [SerializeField]
    Button btnLogin;
    [SerializeField]
    Button btnAchievement;
    [SerializeField]
    GameObject objBtnCover;
    [SerializeField]
    Sprite btnLoginBg;
    [SerializeField]
    Sprite btnLogoutBg;

    /// <summary>
    /// Found on each open, so ResetLogoutUI needs the window to have opened first.
    /// </summary>
    Text btnLoginText;

    string LoginState;


    /// <summary>
    /// Finds the window by its instantiated clone name; when none is open nothing changes, and the
    /// saved state is not updated.
    /// </summary>
    public static void OnGPGNativeLogout()
    {
        GameObject playGameWindow = GameObject.Find("PlayGameWindow(Clone)");
        if (playGameWindow != null)
        {
            playGameWindow.GetComponent<PlayGameWindow>().ResetLogoutUI();
        }
    }

    public void ResetLogoutUI()
    {
        btnAchievement.interactable = false;
        objBtnCover.SetActive(true);

        btnLoginText.text = "ログイン";
        btnLogin.image.sprite = btnLoginBg;

        // Stores the logout marker under the login key, which both the open path and OnClick_Login
        // compare against the login marker.
        PlayerPrefs.SetString(Achivement.LOGIN, Achivement.LOGOUT);
        PlayerPrefs.Save();
    }

    public void OnClick_Close()
	{
		CloseWindow();
	}

    protected override void OnOpenBeforeAni(WindowParameter par)
	{
		base.OnOpenBeforeAni(par);

        btnLoginText = btnLogin.GetComponentInChildren<Text>();

        LoginState = PlayerPrefs.GetString(Achivement.LOGIN);
        Debug.Log("GPG PlayGameWindow Login State = " + LoginState);
        // Any value other than the login marker, including a missing key, counts as logged out.
        if (LoginState.CompareTo(Achivement.LOGIN) == 0)
        {
            Debug.Log("GPG btnAchievement clickable = true!!");
            btnAchievement.interactable = true;
            objBtnCover.SetActive(false);

            btnLoginText.text = "ログアウト";
            btnLogin.image.sprite = btnLogoutBg;

        }
        else
        {
            Debug.Log("GPG btnAchievement clickable = false!!");
            btnAchievement.interactable = false;
            objBtnCover.SetActive(true);
        }

	}

    public void OnClick_Login()
    {
        LoginState = PlayerPrefs.GetString(Achivement.LOGIN);
        // Each sign-in attempt initializes and activates the platform before it authenticates; a
        // failed attempt leaves the UI and the saved state unchanged.
        if (LoginState.CompareTo(Achivement.LOGIN) != 0)
        {
            Debug.Log("GPG initializeInstance start!!");

            PlayGamesClientConfiguration pgcc= new PlayGamesClientConfiguration.Builder().Build();

            PlayGamesPlatform.InitializeInstance(pgcc);

            Debug.Log("GPG Activate start!!");
            PlayGamesPlatform.Activate();

            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    Debug.Log("GPG Authenticate success!!");

                    btnAchievement.interactable = true;
                    objBtnCover.SetActive(false);

                    btnLoginText.text = "ログアウト";
                    btnLogin.image.sprite = btnLogoutBg;

                    PlayerPrefs.SetString(Achivement.LOGIN, Achivement.LOGIN);
                    PlayerPrefs.Save();

                    Achivement.CommitLocalAchievements();
                }
            });
        }
        else
        {
            Debug.Log("GPG Logout start!!");
            // After SignOut the stored state and the UI go back to logged out.
            PlayGamesPlatform.Instance.SignOut();
            ResetLogoutUI();
        }
    }

    public void OnClick_Achievement()
    {
        Debug.Log("GPG OnClick_Achievement");
        // Opens the platform's achievements UI; the button can only be pressed while logged in.
        Social.ShowAchievementsUI();
    }


}
