/// <summary>
/// Plain data record for an enemy, holding its text fields and card and skill id sets.
/// </summary>
public class enemyMeta
{
	public int id;
	public string face;
	public string wear;
	public string name;
	public string des;
	public int[] cardSet;
	public int[] skillSet;
}
