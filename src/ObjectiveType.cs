/// <summary>
/// Two objective kinds; Objetive is 0, the default of unset fields.
/// </summary>
public enum ObjectiveType
{
	Objetive,
	LevelItem
}
