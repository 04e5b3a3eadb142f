/*
 * Server data row holding a list of sample bottle-message texts.
 */
using System.Collections.Generic;

public class MasterBottleMessageSample : ServerData
{
	/// <summary>
	/// ボトルメッセージの例文.
	/// </summary>
	public List<string> master_bottle_message_sample { get; set; }
}
