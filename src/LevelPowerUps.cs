// Order of the level power-up bar; Sword is 0 (single-target highlight, Token.cs).
public enum LevelPowerUps
{
	Sword,
	Club,
	Whirlwind,
	Lightning
}
