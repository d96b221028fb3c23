/// <summary>
/// Two difficulties; Casual is 0, the default, and Expert is 1.
/// </summary>
public enum Difficulty
{
	Casual,
	Expert
}
