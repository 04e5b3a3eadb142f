/*
 * Exposes the coin_sale_end text as a DateTime.
 */
using System;

using UnityEngine;

public class SchedulerData : ServerData
{
		public SchedulerData ()
		{

		}

		public string coin_sale_end {
			get;
			set;
		}

		public DateTime CoinSaleEnd {
			get { 
				// Empty text yields nullTime; any other text must match TIME_FORMAT, or ParseExact
				// throws FormatException.
				if (coin_sale_end == string.Empty) {
					return MapTimeManager.nullTime;
				}
				return DateTime.ParseExact (coin_sale_end, MapTimeManager.TIME_FORMAT, null);
			}
		}
}
