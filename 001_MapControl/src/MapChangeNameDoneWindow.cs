/*
 * Confirms a completed name change by showing the new name, passed in ToChangeNameDoneWindowPara,
 * next to the user icon chosen by UserInfo.Sex.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToChangeNameDoneWindowPara:WindowParameter
{
    public string Name;

    public ToChangeNameDoneWindowPara(string name)
    {
        Name=name;
    }
}

public class MapChangeNameDoneWindow : WindowBase
{
    [SerializeField] Text txtName;
    [SerializeField] Image iconUser;
    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        ResourcesLoader.Instance.LoadCharaIconSprite(iconUser,
                    SingletonDontDestroyMonoBehaviour<DataManager>.Instance.GetData<UserInfo>().Sex);
        // p must be a ToChangeNameDoneWindowPara; any other type makes this line throw.
        txtName.text = (p as ToChangeNameDoneWindowPara).Name;
        base.OnOpenBeforeAni(p);
    }

    public void OnClick_Close()
    {
        CloseWindow();
    }
}
