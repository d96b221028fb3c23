/// <summary>
/// Three dialog show effects; None is 0, the default value.
/// </summary>
public enum ShowDialogEffect
{
	None,
	Fade,
	Move
}
