/// <summary>
/// Nine publishers; GameConfig.Publisher has no initializer, so it starts as GarriTix.
/// </summary>
public enum Publisher
{
	GarriTix,
	BigFish,
	GameHouse,
	SAD,
	IWIN,
	Alawar,
	Immanitas,
	Wildtangent,
	Intenium
}
