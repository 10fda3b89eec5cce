/// <summary>
/// Column indexes of building rows, from ID at 0 to ATTACKNUM at 9.
/// </summary>
public enum FacilitiesDataEnum
{
	ID = 0,
	TYPE = 1,
	LEVEL = 2,
	UNLOCK_LEVEL = 3,
	UPGRADE_COST = 4,
	HP = 5,
	RADIUS = 6,
	ATTACKPOW = 7,
	ATTACKINTERVAL = 8,
	ATTACKNUM = 9,
}
