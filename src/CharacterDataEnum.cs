/// <summary>
/// Column indexes of character rows, from ID at 0 to COST at 5, with no gaps.
/// </summary>
public enum CharacterDataEnum
{
	ID = 0,
	CHARACTER_TYPE = 1,
	LEVEL = 2,
	UNLOCK_WAVE_LEVEL = 3,
	HP = 4,
	COST = 5,
}
