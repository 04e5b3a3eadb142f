using System.Collections;
using System.Collections.Generic;

public delegate void CallbackReceiveList<T>(List<T> result, bool isError);
public delegate void CallbackReceiveOneData<T>(T result, bool isError);

/// <summary>
/// The APIs sent together in one request, each with its parameters and its callback. The callbacks
/// run in the order the APIs were added.
/// </summary>
public class ApiPackage
{
	private delegate void Receiver(string json, bool isError);

	private readonly List<ApiDefine> m_Apis = new List<ApiDefine>();
	private readonly List<IDictionary> m_Params = new List<IDictionary>();
	private readonly List<Receiver> m_Receivers = new List<Receiver>();

	public bool IsShowLoadingIcon { get; set; }
	public bool BackToTitlieWhenFailure { get; set; }

	public ApiPackage()
	{
		IsShowLoadingIcon = true;
	}

	/// <summary>
	/// An API whose reply is a list. keyValues alternate a key and its value.
	/// </summary>
	public void AddAPI<T>(ApiDefine api, CallbackReceiveList<T> cb, params object[] keyValues)
	{
		Add(api, ToParam(keyValues), (json, isError) => {
			if (cb == null) return;
			if (isError) cb(default(List<T>), true);
			else cb(Helper.GetDataListFromResponseJson<T>(api, json), false);
		});
	}

	/// <summary>
	/// An API whose reply is one value or object. keyValues alternate a key and its value.
	/// </summary>
	public void AddAPI<T>(ApiDefine api, CallbackReceiveOneData<T> cb, params object[] keyValues)
	{
		AddAPI<T>(api, cb, ToParam(keyValues));
	}

	public void AddAPI<T>(ApiDefine api, CallbackReceiveOneData<T> cb, Dictionary<string, object> param)
	{
		Add(api, param, (json, isError) => {
			if (cb == null) return;
			if (isError) cb(default(T), true);
			else cb(Helper.GetOneDataFromResponseJson<T>(api, json), false);
		});
	}

	/// <summary>The parameters of each API, in order; null for an API without any.</summary>
	public IDictionary[] Param()
	{
		return m_Params.ToArray();
	}

	public ApiDefine[] APIs()
	{
		return m_Apis.ToArray();
	}

	/// <summary>
	/// Hands the reply to every callback in order; with isError each gets a default value and true.
	/// </summary>
	public void OnReceiveFromServer(string json, bool isError)
	{
		foreach (Receiver receiver in m_Receivers)
		{
			receiver(json, isError);
		}
	}

	private void Add(ApiDefine api, IDictionary param, Receiver receiver)
	{
		m_Apis.Add(api);
		m_Params.Add(param);
		m_Receivers.Add(receiver);
	}

	private static Dictionary<string, object> ToParam(object[] keyValues)
	{
		if (keyValues == null || keyValues.Length == 0) return null;
		Dictionary<string, object> param = new Dictionary<string, object>();
		for (int i = 0; i + 1 < keyValues.Length; i += 2)
		{
			param[(string)keyValues[i]] = keyValues[i + 1];
		}
		return param;
	}
}
