/*
 * Shows one collection entry. Owned entries show their name, a description and a full-colour icon,
 * and Batch entries also get a set/unset button. Unowned entries show "???" and the condition for
 * getting them. The button sends a profile update with this entry's ID to set it, or 0 to unset
 * it. On success it flips the local state, relabels the button, calls the caller's OnClickEvent,
 * deletes the cached collection list and shows a result dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CollectionDetailWindow : WindowBase
{
	[SerializeField] private Text nameCollection;
	[SerializeField] private Image iconCollection;
	[SerializeField] private Text txtComment;
	[SerializeField] private GameObject btnSet;
	[SerializeField] private Text txtBtnSet;
	[SerializeField] private Sprite spriteNoGetIcon;
	
	protected CollectionListItemData m_Data;
	protected NoParameterDel m_OnClickEvent;
	
	private const string NAME_COLLECTION_OWNER		= "No.{0}\n{1}";
	private const string NAME_COLLECTION_NONOWNER	= "???";
	private const string TEXT_COMMENT_NONOWNER		= "入手条件\n{0}";//"Condition\n{0}"
	
	private const string NAME_BTN_TEXT			= "Text";
	private const string TEXT_BTN_SET			= "セットする";//"SET"
	private const string TEXT_BTN_OFF			= "はずす";//"UNSET"
	
	private const string TITLE_IN_COMMON		= "コレクション";//"Collection"
	private const string TEXT_IN_COMMON_SET		= "{0}を\nセットしました";//"Set {0}"
	private const string TEXT_IN_COMMON_OFF		= "{0}を\nはずしました";//"Unset {0}"
	
	private bool isSet;
	
	/// <summary>
	/// The parameters are read and the UI is built before the base call.
	/// </summary>
	protected override void OnOpenBeforeAni( WindowParameter p )
	{
		ToCollectionDetailWindowPara para = p as ToCollectionDetailWindowPara;
		m_Data = para.Data;
		m_OnClickEvent = para.OnClickEvent;
		
		// Hidden by default; only owned Batch entries turn it back on in SetupUI.
		btnSet.SetActive( false );
		// isSet tracks the state after each request, while m_Data.isSet is read only for the first
		// label.
		isSet = m_Data.isSet;
		SetupUI();
		base.OnOpenBeforeAni( p );
	}
	
	private void SetupUI()
	{
		//name setup
		ResourcesLoader.Instance.LoadCollectionIconSprite( iconCollection, m_Data.ID );
		if( m_Data.isOwner )
		{
			nameCollection.text = CharacterList.FetchCatName( m_Data.masterData.name );
			// The stored description holds literal backslash-n pairs, which are turned into real
			// line breaks.
			txtComment.text = CharacterList.FetchCatName( m_Data.masterData.description ).Replace( "\\n", "\n" );
			//set icon color
			iconCollection.color = Color.white;
			//set active set button
			if( m_Data.kind == CollectionKind.Batch )
			{
				btnSet.SetActive( true );
				if( m_Data.isSet )
					txtBtnSet.text = TEXT_BTN_OFF;
				else
					txtBtnSet.text = TEXT_BTN_SET;
			}
		}
		else
		{
			// NAME_COLLECTION_NONOWNER has no placeholder, so the text is "???" whatever the id.
			nameCollection.text = string.Format(NAME_COLLECTION_NONOWNER, m_Data.masterData.collection_id );
			if( m_Data.kind == CollectionKind.Batch )
			{
				//set icon color
				iconCollection.color = Color.gray;
			}
			else if( m_Data.kind == CollectionKind.Treasure )
			{
				// An unowned Treasure gets the not-obtained sprite, while an unowned Batch keeps
				// its icon but greyed out.
				iconCollection.sprite = spriteNoGetIcon;
			}
			txtComment.text = CharacterList.FetchCatName( string.Format( TEXT_COMMENT_NONOWNER, m_Data.masterData.condition ) );
		}
	}
	
	public void OnClick_Close()
	{
		CloseWindow();
	}
	
	public void OnClick_Set()
	{
		// Chosen from the local isSet, which each successful request flips.
		if( isSet )
			OnOffBatch();
		else
			OnSetBatch();
	}
	
	private void OnSetBatch()
	{
		if( !DataManager.Instance.IsUseLocalData )
		{
			Connections c = new Connections();
			c.RequestUserProfileUpDate( m_Data.ID,
				( bool result, bool isError ) =>
				{
					if( !isError )
					{
						if( result == true )
						{
							isSet = true;
							txtBtnSet.text = TEXT_BTN_OFF;
							// Invoked without a null check, so the opener must supply
							// OnClickEvent.
							m_OnClickEvent();
							// Deleting the cached list makes CollectionWindow's IsListExist check
							// fail, so it requests fresh data next time.
							DataManager.Instance.DeleteList<CollectionListData>();
							string text = string.Format(TEXT_IN_COMMON_SET, CharacterList.FetchCatName( m_Data.masterData.name ));
							ToTextWindowPara para = new ToTextWindowPara( TITLE_IN_COMMON, text, TextWindowType.ButtonOK );
							MapUIManager.Instance.Open<TextWindow>( para );
						}
					}
				});
		}
	}
	
	private void OnOffBatch()
	{
		if( !DataManager.Instance.IsUseLocalData )
		{
			Connections c = new Connections();
			// 0 is sent in place of an entry ID to clear the set collection.
			c.RequestUserProfileUpDate( 0,
				( bool result, bool isError ) =>
				{
					if( !isError )
					{
						if( result == true )
						{
							isSet = false;
							txtBtnSet.text = TEXT_BTN_SET;
							m_OnClickEvent();
							DataManager.Instance.DeleteList<CollectionListData>();
							string text = string.Format(TEXT_IN_COMMON_OFF, CharacterList.FetchCatName( m_Data.masterData.name ));
							ToTextWindowPara para = new ToTextWindowPara( TITLE_IN_COMMON, text, TextWindowType.ButtonOK );
							MapUIManager.Instance.Open<TextWindow>( para );
						}
					}
				});
		}
	}
}

/// <summary>
/// Passes the entry to show and the callback run after each successful set or unset.
/// </summary>
public class ToCollectionDetailWindowPara : WindowParameter
{
	public CollectionListItemData Data;
	public NoParameterDel OnClickEvent;
	
	public ToCollectionDetailWindowPara( CollectionListItemData data, NoParameterDel onClickEvent )
	{
		Data = data;
		OnClickEvent = onClickEvent;
	}
}
