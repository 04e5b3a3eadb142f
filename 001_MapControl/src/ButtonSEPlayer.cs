/*
 * Plays the button-click sound effect each time the Button on this same GameObject is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSEPlayer : MonoBehaviour
{
    private SE se = SE.ButtonClick;

    void Start()
    {
        Button button = GetComponent<Button>();
        button.onClick.AddListener(delegate
        {
            SingletonDontDestroyMonoBehaviour<SoundManager>.Instance.PlaySE(se, true); 
        });
    }
}
