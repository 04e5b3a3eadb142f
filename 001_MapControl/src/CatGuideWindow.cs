/*
 * Fills the guide list when opening and closes on the close button.
 */
using UnityEngine;
using UnityEngine.UI;

public class CatGuideWindow : WindowBase
{
	[SerializeField] protected CatGuideList m_GuideList;

	protected override void OnOpenBeforeAni( WindowParameter p )
	{
		base.OnOpenBeforeAni( p );
		m_GuideList.Setup();
	}
	
	public void OnClick_Close()
	{
		CloseWindow();
	}
}
