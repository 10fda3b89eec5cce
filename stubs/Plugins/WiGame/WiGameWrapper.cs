// Stands in for the WiGame carrier payment SDK wrapper: nothing was ever bought, so no item is
// held and none can be used.
public class WiGameWrapper
{
	public static int GetItemNum(string itemCode)
	{
		return 0;
	}

	public static bool UseItem(string itemCode)
	{
		return false;
	}
}
