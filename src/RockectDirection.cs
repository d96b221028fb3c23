/// <summary>
/// Four directions, Left 0 to Down 3, ordered as HintArrowDirection is.
/// </summary>
public enum RockectDirection
{
	Left,
	Right,
	Up,
	Down
}
