/// <summary>
/// Four player label kinds; Level is 0, the default value.
/// </summary>
public enum PlayerLabelInfo
{
	Level,
	LevelFormatted,
	Score,
	Gold
}
