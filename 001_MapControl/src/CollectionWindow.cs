/*
 * Shows collection entries in two tabs, Batch and Treasure. Choosing a tab disables its button and
 * re-enables the previous one. The list is fetched from the server only when it is not cached,
 * then built for that kind. A fetch error closes the window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CollectionWindow : WindowBase
{
	[SerializeField] private CollectionList collectionList;
	//0 batch 1 treasure
	[SerializeField] private List<Button> btnsSwith;
	
	protected CollectionKind m_State;
	
	protected override void OnOpenBeforeAni( WindowParameter p )
	{
		isWaitingData = true;
		// Both buttons are enabled first, and OnSwithList then disables the one for the selected
		// tab.
		btnsSwith[0].interactable = true;
		btnsSwith[1].interactable = true;
		
		OnSwithList( CollectionKind.Batch );
		base.OnOpenBeforeAni( p );
	}
	
	public void OnClick_Close()
	{
		CloseWindow();
	}
	
	public void OnCLick_Item()
	{
		MapUIManager.Instance.Open<CollectionDetailWindow>();
	}
	
	public void OnClick_Switch(int kind)
	{
		Debug.Log("switch " + ((CollectionKind)kind).ToString() );
		OnSwithList( (CollectionKind)kind );
	}
	
	private void OnSwithList( CollectionKind kind )
	{
		if( m_State == kind )
			return;
		
		if( m_State != CollectionKind.None  )
			btnsSwith[(int)m_State-1].interactable = true;
		
		m_State = kind;
		btnsSwith[(int)kind-1].interactable = false;
		
		//get list api
		if( !DataManager.Instance.IsUseLocalData && !DataManager.Instance.IsListExist<CollectionListData>() )
		{
			Connections c = new Connections();
			c.GetCollectionList( ( List<CollectionListData> result, bool isError )=>{
				if( !isError )
				{
					DataManager.Instance.UpdateDataList<CollectionListData>( ApiDefine.collection_list, result );
					// Uses the captured kind, the tab chosen when the request was sent.
					collectionList.SetupList( kind );
					OnReceiveDataFromServer();
				}
				else
				{
					// A failed fetch closes the window instead of showing an empty list.
					base.CloseWindow();
				}
			});
		}
		else
		{
			collectionList.SetupList( kind );
			OnReceiveDataFromServer();
		}
	}
}
