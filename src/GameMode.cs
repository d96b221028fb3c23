/// <summary>
/// Three game modes; gmChallenge is 0, the default of unset fields.
/// </summary>
public enum GameMode
{
	gmChallenge,
	gmTimed,
	gmRelaxed
}
