// Stand-in for the in-app web view plug-in: no page is fetched or drawn; while visible, the view shows the
// address it was given as a text on its object.
using UnityEngine;
using UnityEngine.UI;

public class WebViewObject : MonoBehaviour
{
    Text page;

    /// <summary>Makes the view; it stays hidden until SetVisible(true).</summary>
    public void Init()
    {
        page = gameObject.AddComponent<Text>();
        SetVisible(false);
    }

    public void LoadURL(string url)
    {
        page.text = url;
    }

    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }
}
