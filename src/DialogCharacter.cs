/// <summary>
/// Two dialog speakers; Annabelle is 0, so unset fields give Annabelle.
/// </summary>
public enum DialogCharacter
{
	Annabelle,
	Erik
}
