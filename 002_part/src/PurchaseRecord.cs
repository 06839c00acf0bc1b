/// <summary>
/// Round-trips code and item id as code*id; FromString returns null unless there are exactly two
/// parts, and int.Parse throws on a non-numeric id.
/// </summary>
public class PurchaseRecord
{
	public string code;

	public int server_item_id;

	public string makeString()
	{
		return code + "*" + server_item_id;
	}

	public static PurchaseRecord FromString(string s)
	{
		string[] array = s.Split("*".ToCharArray());
		if (array.Length == 2)
		{
			return new PurchaseRecord
			{
				code = array[0],
				server_item_id = int.Parse(array[1])
			};
		}
		return null;
	}
}
