/// <summary>
/// Thirteen objective kinds: Token1 to Token5 follow eight named ones.
/// </summary>
public enum BoardObjectiveType
{
	Box,
	Chain,
	Rock,
	Earth,
	Metal,
	Ice,
	GoldNugget,
	GoldenTile,
	Token1,
	Token2,
	Token3,
	Token4,
	Token5
}
