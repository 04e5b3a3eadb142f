/*
 * Carries a title, comment text and an ObjData reward list.
 */
using System.Collections.Generic;

public class RewardInfoData : ServerData
{
	public RewardInfoData ()
	{
	}

		public string title
		{
			get; set;
		}

		public string comment
		{
			get; set;
		}

		public List<ObjData> reward_list
		{
			get; set;
		}

}
