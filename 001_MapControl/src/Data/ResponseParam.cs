using System.Collections;

namespace Data
{
	/// <summary>
	/// Holds one api's value taken from a server reply.
	/// </summary>
	public class ResponseParam
	{
		public object Value { get; private set; }

		/// <summary>
		/// Takes api's entry of api_return; throws when the reply is not a JSON object.
		/// </summary>
		public void Unpack(ApiDefine api, string json)
		{
			IDictionary reply = (IDictionary)new ResponseUnpack().Unpack(api, json);
			Value = Utility.GetChildAsDict(reply, "api_return")[api.ToString()];
		}
	}
}
