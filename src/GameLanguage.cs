// AutoDetect (0) leaves the language to the save and I2.
public enum GameLanguage
{
	AutoDetect = 0,
	English,
	French,
	German,
	Spanish,
	Dutch,
	Italian,
	Portuguese
}
