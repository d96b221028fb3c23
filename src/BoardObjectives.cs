/*
 * Holds the fixed set of fifteen level goals, each created with its gold value, and reports the
 * level as complete only when every goal is met.
 */
using System;

[Serializable]
public class BoardObjectives
{
	public BoardObjective GoldTile;

	public BoardObjective Grass;

	public BoardObjective Token1;

	public BoardObjective Token2;

	public BoardObjective Token3;

	public BoardObjective Token4;

	public BoardObjective Token5;

	public BoardObjective Box;

	public BoardObjective Earth;

	public BoardObjective EarthGoldNugget;

	public BoardObjective Chain;

	public BoardObjective Ice;

	public BoardObjective Rock;

	public BoardObjective Imp;

	public BoardObjective Metal;

	public BoardObjectives()
	{
		// Gold tiles pay 2 per unit and every other goal pays 1.
		this.Token1 = new BoardObjective(1);
		this.Token2 = new BoardObjective(1);
		this.Token3 = new BoardObjective(1);
		this.Token4 = new BoardObjective(1);
		this.Token5 = new BoardObjective(1);
		this.GoldTile = new BoardObjective(2);
		this.Grass = new BoardObjective(1);
		this.Box = new BoardObjective(1);
		this.Earth = new BoardObjective(1);
		this.EarthGoldNugget = new BoardObjective(1);
		this.Chain = new BoardObjective(1);
		this.Ice = new BoardObjective(1);
		this.Rock = new BoardObjective(1);
		this.Imp = new BoardObjective(1);
		this.Metal = new BoardObjective(1);
	}

	/// <summary>
	/// Sets the gold values again, because GoldValue is not serialized and a deserialized instance
	/// loses them.
	/// </summary>
	public void Start()
	{
		this.Token1.GoldValue = 1;
		this.Token2.GoldValue = 1;
		this.Token3.GoldValue = 1;
		this.Token4.GoldValue = 1;
		this.Token5.GoldValue = 1;
		this.GoldTile.GoldValue = 2;
		this.Grass.GoldValue = 1;
		this.Box.GoldValue = 1;
		this.EarthGoldNugget.GoldValue = 1;
		this.Earth.GoldValue = 1;
		this.Chain.GoldValue = 1;
		this.Ice.GoldValue = 1;
		this.Rock.GoldValue = 1;
		this.Imp.GoldValue = 1;
		this.Metal.GoldValue = 1;
	}

	public void Clear()
	{
	}

	public bool Completed()
	{
		// Goals without a linked LevelObjective count as met, so only the goals used by the level
		// can keep this false.
		if (this.GoldTile.Completed() && this.Grass.Completed() && this.Token1.Completed() && this.Token2.Completed() && this.Token3.Completed() && this.Token4.Completed() && this.Token5.Completed() && this.Box.Completed() && this.Chain.Completed() && this.Rock.Completed() && this.Imp.Completed() && this.Metal.Completed() && this.Ice.Completed() && this.Earth.Completed())
		{
			return this.EarthGoldNugget.Completed();
		}
		return false;
	}
}
