/// <summary>
/// Six daily-bonus prizes; Diamonds32 is 0, the default of unset fields.
/// </summary>
public enum DailyBonusBonus
{
	Diamonds32,
	Diamonds14,
	Sword2,
	Whirlwind2,
	Club2,
	Lightning2
}
