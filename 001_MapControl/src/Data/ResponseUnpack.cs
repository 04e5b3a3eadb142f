using System.Collections.Generic;
using MiniJSON;

namespace Data
{
	/// <summary>
	/// Parses a server reply.
	/// </summary>
	public class ResponseUnpack
	{
		/// <summary>
		/// The whole reply as a Dictionary&lt;string, object&gt;; null when the text is empty or not a JSON
		/// object. The api's own value sits under api_return.
		/// </summary>
		public object Unpack(ApiDefine api, string json)
		{
			if (string.IsNullOrEmpty(json))
			{
				return null;
			}
			return Json.Deserialize(json) as Dictionary<string, object>;
		}
	}
}
