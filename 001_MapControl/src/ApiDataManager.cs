using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Data;

using UnityEngine;


public class ApiDataManager : SingletonMonoBehaviour<ApiDataManager>
{
	/// <summary>通信開始と通信終了(コールバック)処理までのウェイト(秒)</summary>
	public static readonly float CONNECTION_WAIT = 0.25f;

	/// <summary>
	/// These setup APIs are sent to the init path, which uses no login.
	/// </summary>
	private static ApiDefine[] NoAuthApi = new ApiDefine[]{ApiDefine.user_init,ApiDefine.transfer_do,ApiDefine.title_init};

	private int			m_BusyCounter;			//APIリクエスト中はカウントを増やして待つ
	private StringBuilder	m_StrBuilder;

	/// <summary>通信中かどうかを返す</summary>
	public bool IsBusy
	{
		get
		{
			return m_BusyCounter > 0;
		}
	}

	/// <summary>通信開始</summary>
	private void StartBusy()
	{
		++m_BusyCounter;
	}

	/// <summary>通信終了</summary>
	private void EndBusy()
	{
		if (m_BusyCounter <= 0 )return;
		--m_BusyCounter;
	}

	/// <summary>通信強制終了</summary>
	public void ResetBusy()
	{
		m_BusyCounter = 0;
		HTTP.AllClear();
	}

	/// <summary>作成済みのパラメータを返す</summary>
	public static Dictionary<string, object> RequestParam()
	{
		return new Dictionary<string, object>();
	}

	public static List<IDictionary> RequestParams()
	{
		return new List<IDictionary>();
	}

	/// <summary>
	/// Each API takes three decimal digits, so {3, 12} gives 3012. Entries must stay below 1000 to
	/// keep their digits apart.
	/// </summary>
	public static long ConvertApiHash(ApiDefine[] apiTable)
	{
		if (apiTable == null || apiTable.Length <= 0)return 0;

		long hash = 0;
		for (int i = 0, imax=apiTable.Length;i < imax;++i)
		{
			hash = (hash * 1000) + (int)apiTable[i];
		}
		return hash;
	}

	/// <summary>
	/// APIリクエスト実行処理
	/// ApiDefine.API.allArgs の要素順に要素を渡すこと
	/// </summary>
	public int FetchApi_UseDicParam(IDictionary[] requestParam, OnHTTPRequestEvent callback, params ApiDefine[] apiTable)
	{
		if (apiTable == null || apiTable.Length <= 0)return -1;
		// Every API in the batch gets an entry keyed by its name. An API without a parameter gets
		// an empty dictionary.
		IDictionary reqParams = Utility.NewDictionary;
		bool isNotAuth = false;
		ClearBuilder();
		m_StrBuilder.Append("?");
		for (int i = 0, imax = apiTable.Length; i < imax; ++i) {
		  if (requestParam != null && i < requestParam.Count() && requestParam[i] != null) {
		    reqParams[apiTable[i].ToString()] = requestParam[i];
		  }
		  else {
		    reqParams[apiTable[i].ToString()] = Utility.NewDictionary;
		  }

		  // This is overwritten on each pass, so only the last API in apiTable decides the path.
		  isNotAuth = NoAuthApi.Contains(apiTable[i]);

		  // This builds a query such as "?api0=user_init&api1=title_init".
		  m_StrBuilder.Append("api" + i + "=" + apiTable[i].ToString());

		  if (i < imax - 1)
		  {
		    m_StrBuilder.Append("&");
		  }
		}

		HTTPPacket packet = null;
		string api_name = m_StrBuilder.ToString();
		// NoAuthPath appends to the builder, so it must start empty here.
		ClearBuilder();
		if(isNotAuth){
		  string noauthpath = NoAuthPath();
		  packet = HTTP.Request(noauthpath, reqParams, ConvertApiHash(apiTable), api_name, null, callback,false);
		  ClearBuilder();
		}else{
			packet = HTTP.Request(reqParams, ConvertApiHash(apiTable), api_name, null, callback,false);
		}

		// -1 means nothing was sent, the same as for an empty apiTable.
		if( packet == null ) return -1;
		// Only requests with a callback are counted as busy, because the counter is decremented
		// from that callback.
		if (callback != null)
		{
			StartBusy();
			packet.callback += EndBusyCallback;
		}

		return packet.packetNumber;
	}

	public bool ResponseUnpack(ApiDefine api, HTTPPacket packet)
	{
		if( packet == null ) return false;

		try
		{
			var responseParam = ApiParamBuilder.MakeResponseParam<ResponseParam>(api);
			responseParam.Unpack(api, (string)packet.response);
		}
		catch (System.Exception error)
		{
			ClearBuilder();
			m_StrBuilder.Append("Unpack Error:");
			m_StrBuilder.Append(error.ToString());
			Debug.LogError(m_StrBuilder.ToString());
			ClearBuilder();
		}
		// This returns true even when unpacking threw. False means only a null packet.
		return true;
	}

	/// <summary>通信終了処理</summary>
	private void EndBusyCallback(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet)
	{
		// The count never drops below zero, so a callback that arrives after ResetBusy does no
		// harm.
		EndBusy();
	}

	private string NoAuthPath(){
		m_StrBuilder.Append(HTTP.DOMAIN);
		m_StrBuilder.Append("/v1/");
		m_StrBuilder.Append("init/exec");
		return m_StrBuilder.ToString();
	}

	private void ClearBuilder()
	{
		m_StrBuilder.Length = 0;
	}

	protected override void Initialize()
	{
		m_StrBuilder	= new StringBuilder();
	}

	protected override void Release()
	{
		m_StrBuilder = null;
	}
}
