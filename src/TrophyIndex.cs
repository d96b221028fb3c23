// 1-based trophy numbers for PlayerSaveData.GetTrophySave. 3 is reset with LevelsInARow,
// 17 with CanCheckComboMaster (frameNewTrophy).
public static class TrophyIndex
{
	public const int DaysInARow = 2;
	public const int QuickPlayer = 3;
	public const int GoldGrabber = 10;
	public const int ComboMaster = 17;
}
