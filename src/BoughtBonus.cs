/// <summary>
/// None is 0, the default; DailyBonus is the last value, 5.
/// </summary>
public enum BoughtBonus
{
	None,
	PowerupSword,
	PowerupClub,
	PowerupWhirlwind,
	PowerupLightning,
	DailyBonus
}
