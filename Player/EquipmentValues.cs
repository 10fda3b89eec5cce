// The editor values of the equipment prefabs that the game's data tables don't hold, by the item's name
// without its owner ("A_2_Laser", "ninja_hat"), the same for every character: the price in coins
// (Equipment.m_softCurrency; none costs gems), the wave it unlocks at (m_unlockLevel), its name and
// description rows of src/Resources/Txt/TextDatabase.txt (m_nameTextId, m_describeId), and what it adds to
// its owner, as its list entry shows: a weapon's attack (m_attackPower), an outfit part's hp (m_hp). Prices
// and values rise with the rank; the first of each kind is worn from the start and free; the laser and the
// ninja hat are blueprints, unlocked at the wave Global.BlueprintUnlockLevel names.
using System.Collections.Generic;

public static class EquipmentValues
{
	//                                                  coins  wave  name  description  value
	public static readonly Dictionary<string, int[]> Items = new Dictionary<string, int[]>
	{
		{ "A_1_Rifle",       new[] {    0,   1,  67, 251,   10 } },
		{ "A_2_Laser",       new[] { 4000,  20,  68, 251,   40 } },
		{ "B_1_Shotgun",     new[] {    0,   1,  69, 252,   15 } },
		{ "B_2_Rocket",      new[] {  800,   1,  70, 252,   25 } },
		{ "default_hat",     new[] {    0,   1,  71, 190,   20 } },
		{ "default_upper",   new[] {    0,   1,  72, 190,   30 } },
		{ "default_pants",   new[] {    0,   1,  73, 190,   25 } },
		{ "spanish_hat",     new[] {  300,   1,  74, 190,   60 } },
		{ "spanish_upper",   new[] {  400,   1,  75, 190,   80 } },
		{ "spanish_pants",   new[] {  350,   1,  76, 190,   70 } },
		{ "ninja_hat",       new[] { 2500,  25,  77, 190,  200 } },
		{ "ninja_upper",     new[] { 2000,  10,  78, 190,  160 } },
		{ "ninja_pants",     new[] { 1800,  10,  79, 190,  150 } },
	};
}
