/// <summary>
/// Plain data record mapping a key to its text in several languages.
/// </summary>
public class localMeta
{
	public string key;
	public string sch;
	public string tch;
	public string en;
	public string jp;
}
