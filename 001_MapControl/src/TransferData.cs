/// <summary>
/// Account transfer ids; user_id is a string here but an int in RankingData.
/// </summary>
public class TransferData : ServerData
{
		public TransferData ()
		{
		}


		public string user_id {
			get;
			set;
		}

		public string crypted_user_id {
			get;
			set;
		}

}
