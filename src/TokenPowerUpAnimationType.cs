/// <summary>
/// Three animation kinds; Token is 0, the default of unset fields.
/// </summary>
public enum TokenPowerUpAnimationType
{
	Token,
	Chest,
	Key
}
