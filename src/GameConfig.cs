// Build settings held by Main (MainBase.Config); the defaults are a demo build's.
using System;

[Serializable]
public class GameConfig
{
	public bool FullGame = false;
	public bool Demo = true;
	public bool CheatMode = false;
	public bool LevelEditor = false;
	public bool LogLevelsInfo = false;
	public bool ExternalTranslation = false;
	public Publisher Publisher;
	public GameLanguage GameLanguage;
	public GameVersion GameVersion = new GameVersion();
	public GameDate VersionDate = new GameDate(BuildDate.Date());
}
