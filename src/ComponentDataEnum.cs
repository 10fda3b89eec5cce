/// <summary>
/// Column indexes of upgrade rows, numbered 0 to 22 with no gaps. Identity and level come first,
/// then coin and gem costs, then the percentages, chances and times for each effect.
/// </summary>
public enum ComponentDataEnum
{
	ID = 0,
	TYPE = 1,
	LEVEL = 2,

	EQUIP_COIN_COST = 3,
	UP_COIN_COST = 4,	
	EQUIP_GEM_COST = 5,
	UP_GEM_COST = 6,
	
	UP_HP_PERCENT = 7,	
	UP_ATK_PERCENT = 8,	
	UP_ATK_VALUE = 9,	
	

	UP_POSSIBILITY = 10,	
	
	DIZZY_POSSIBILITY = 11,	
	DIZZY_TIME = 12,	
	
	DAMAGE_POSSIBILITY = 13,	
	DAMAGE_PERCENT = 14,	
	DAMAGE_TIME = 15,	
	DAMAGE_INTERVEL = 16,


	IMMUNITY_POSSIBILITY = 17,	
	IMMUNITY_PERCENT = 18,	
	REVIVE_PERCENT = 19,	
	REVIVE_DIZZY_TIME = 20,	
	
	SPEED_PERCENT = 21,	
	RADIUS_PERCENT = 22,	
}
