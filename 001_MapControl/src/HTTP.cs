using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public delegate void OnHTTPRequestEvent(HTTP_REQUEST_EVENT requestEvent, HTTPPacket packet);

/// <summary>
/// COMPLETE when the reply was judged NORMAL; ERROR for every other state.
/// </summary>
public enum HTTP_REQUEST_EVENT
{
	COMPLETE,
	ERROR,
}

/// <summary>
/// Sends API requests to the game server: the parameters as a JSON body by POST, the APIs in the query.
/// The reply is judged by ResponseHandler and handed to the packet's callback on a later frame.
/// </summary>
public class HTTP : SingletonDontDestroyMonoBehaviour<HTTP>
{
	/// <summary>Path of the requests sent as the player (the init path is built by ApiDataManager).</summary>
	private const string API_PATH = "/v1/api/exec";
	/// <summary>Status of a reply refusing the player identity.</summary>
	private const int STATUS_UNAUTHORIZED = 401;

	private static int s_PacketCount;

	/// <summary>
	/// The game server's root, e.g. "http://127.0.0.1:8080/". When not set, the host named for
	/// DataManager.ServerType is used.
	/// </summary>
	public static string ServerRoot { get; set; }

	/// <summary>Scheme and host of the game server, without a trailing slash.</summary>
	public static string DOMAIN
	{
		get
		{
			if (!string.IsNullOrEmpty(ServerRoot))
			{
				return ServerRoot.TrimEnd('/');
			}
			DataManager dataManager = SingletonDontDestroyMonoBehaviour<DataManager>.Instance;
			return new Uri(dataManager.AssetBundle_DL_URL(dataManager.ServerType)).GetLeftPart(UriPartial.Authority);
		}
	}

	/// <summary>"title@message" of the last maintenance reply; a literal \n stands for a line break.</summary>
	public string MaintainenceTime = string.Empty;

	/// <summary>
	/// Sends as the stored player. option and isRetry are not used (the callers pass null and false).
	/// </summary>
	public static HTTPPacket Request(IDictionary param, long apiHash, string apiQuery, object option, OnHTTPRequestEvent callback, bool isRetry)
	{
		return Send(DOMAIN + API_PATH, param, apiHash, apiQuery, callback, true);
	}

	/// <summary>
	/// Sends to url without the player identity.
	/// </summary>
	public static HTTPPacket Request(string url, IDictionary param, long apiHash, string apiQuery, object option, OnHTTPRequestEvent callback, bool isRetry)
	{
		return Send(url, param, apiHash, apiQuery, callback, false);
	}

	/// <summary>
	/// Drops every request still waiting; their callbacks never run.
	/// </summary>
	public static void AllClear()
	{
		GetInstance().StopAllCoroutines();
	}

	private static HTTPPacket Send(string url, IDictionary param, long apiHash, string apiQuery, OnHTTPRequestEvent callback, bool isAuth)
	{
		HTTPPacket packet = new HTTPPacket();
		packet.packetNumber = ++s_PacketCount;
		packet.callback = callback;

		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers["Content-Type"] = "application/json";
		headers["X-Api-Hash"] = apiHash.ToString();
		if (isAuth)
		{
			headers["X-User-Id"] = CryptographicProtection.UserId;
		}
		string body = MiniJSON.Json.Serialize(param);
		if (InspectorField.Values != null && InspectorField.Values.IsLogHTTPRequest)
		{
			Debug.Log("HTTP request " + packet.packetNumber + ": " + url + apiQuery + "\n" + body);
			InspectorField.Values.HTTPPacketRecords.Add(packet);
		}

		WWW www = new WWW(url + apiQuery, Encoding.UTF8.GetBytes(body), headers);
		GetInstance().StartCoroutine(GetInstance().Receive(www, packet, isAuth));
		return packet;
	}

	private IEnumerator Receive(WWW www, HTTPPacket packet, bool isAuth)
	{
		yield return www;

		packet.response = www.text;
		packet.error = www.error;
		// WWW reports an error status as its error text ("401 Unauthorized"); no error means 200.
		packet.status = 200;
		if (!string.IsNullOrEmpty(www.error) && !int.TryParse(www.error.Split(' ')[0], out packet.status))
		{
			packet.status = 0;
		}

		if (isAuth && packet.status == STATUS_UNAUTHORIZED)
		{
			packet.ResponseState = RESPONSE_STATE.INVALID_UUID;
		}
		else
		{
			packet.ResponseState = new ResponseHandler(packet).Validate();
		}
		if (packet.ResponseState == RESPONSE_STATE.MAINTENENCE)
		{
			IDictionary reply = (IDictionary)MiniJSON.Json.Deserialize(www.text);
			MaintainenceTime = Data.Utility.CastChildWith<string>(reply, "error_message") ?? string.Empty;
		}

		if (packet.callback != null)
		{
			packet.callback(packet.ResponseState == RESPONSE_STATE.NORMAL ? HTTP_REQUEST_EVENT.COMPLETE : HTTP_REQUEST_EVENT.ERROR, packet);
		}
	}
}
