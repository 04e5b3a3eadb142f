namespace Data
{
	public static class ApiParamBuilder
	{
		/// <summary>
		/// A fresh holder for the reply of api.
		/// </summary>
		public static T MakeResponseParam<T>(ApiDefine api) where T : ResponseParam, new()
		{
			return new T();
		}
	}
}
