/// <summary>
/// Only value, so BoardEditor.ActiveOperation defaults to LevelItem, which Update checks.
/// </summary>
public enum EditorOperation
{
	LevelItem
}
