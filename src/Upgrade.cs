/// <summary>
/// One level of one upgrade category for one tier: a '~' row of the upgrade data. Categories are
/// the data's numbers "1" to "7".
/// </summary>
public class Upgrade
{
	public const string CATEGORY_SPEED = "1";
	public const string CATEGORY_ACCESSORIES = "2";
	public const string CATEGORY_ACCELERATION = "3";
	public const string CATEGORY_BALANCE = "4";
	public const string CATEGORY_STAMINA = "5";
	public const string CATEGORY_FINISH = "6";
	public const string CATEGORY_BONUS = "7";

	public int tier;
	public string category;
	public int level;
	public string name;
	public int cost_cash;
	public int cost_premium;
	public int cost_seasonal;
	/// <summary>Minutes.</summary>
	public int import_time;
	public float boost_attr1;
	public float boost_attr2;
	public float boost_attr3;
	public float boost_attr4;
}
