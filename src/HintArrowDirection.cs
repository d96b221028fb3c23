/// <summary>
/// Four hint arrow directions, Left as 0 through Down as 3.
/// </summary>
public enum HintArrowDirection
{
	Left,
	Right,
	Up,
	Down
}
