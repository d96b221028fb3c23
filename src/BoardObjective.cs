/*
 * Tracks one level goal: how many of a kind are required, how many are done, the sprite shown for
 * it and the gold it pays.
 */
using System;
using UnityEngine;

[Serializable]
public class BoardObjective
{
	[NonSerialized]
	public LevelObjective LevelObjective;

	/// <summary>
	/// Only Qtde and spriteId are serialized, so GoldValue and the progress count are lost when a
	/// copy is deserialized and must be set again.
	/// </summary>
	public int Qtde;

	[NonSerialized]
	public int QtdeCompleted;

	[NonSerialized]
	public int GoldValue;

	public string spriteId = "";

	[NonSerialized]
	public Sprite CurrentSprite;

	public BoardObjective(int _gold)
	{
		this.GoldValue = _gold;
	}

	public Sprite GetSprite()
	{
		// Caches the sprite and fetches it again from the board only when there is none yet or
		// when spriteId has changed since the last lookup.
		if (this.CurrentSprite == null || this.CurrentSprite.name != this.spriteId)
		{
			this.CurrentSprite = Board.board.getTokenSprite(this.spriteId);
		}
		return this.CurrentSprite;
	}

	public void Clear()
	{
		// Resets only the goal data; LevelObjective and GoldValue keep their values.
		this.spriteId = "";
		this.Qtde = 0;
		this.QtdeCompleted = 0;
	}

	public bool ExistsAndNotCompleted()
	{
		// False when no LevelObjective is linked or nothing is required.
		if (this.LevelObjective && this.Qtde > 0)
		{
			return this.QtdeCompleted < this.Qtde;
		}
		return false;
	}

	public bool Completed()
	{
		// A goal with no linked LevelObjective counts as met, and so does a Qtde of 0, since 0 >=
		// 0.
		if (!this.LevelObjective)
		{
			return true;
		}
		return this.QtdeCompleted >= this.Qtde;
	}

	public int Gold()
	{
		// For example, 5 gold tiles at GoldValue 2 pay 10.
		return this.Qtde * this.GoldValue;
	}
}
