/// <summary>
/// Plain server data record with four auto-properties and no behaviour of its own.
/// </summary>
public class CatData : ServerData {

	public int id { get; set; }                     //ねこ図鑑のid

	public string name { get; set; }                //猫の名前

	public GetWays method { get; set; }             // 解放方法

	public string profile { get; set; }             //猫のプロフィール文
}
