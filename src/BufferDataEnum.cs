/// <summary>
/// Column indexes of buff table rows, from ID at 0 to PARAM_3 at 6.
/// </summary>
public enum BufferDataEnum
{
	ID = 0,
	NAME_ID = 1,
	TYPE = 2,
	PERFAB_ID = 3,
	PARAM_1 = 4,
	PARAM_2 = 5,
	PARAM_3 = 6,
}
