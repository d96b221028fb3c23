/*
 * Tracks a level's collectable items by name, each with a required and a collected count, and
 * reports when all of them are collected.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BoardLevelItem
{
	public string Item;

	public int Qtde;

	[NonSerialized]
	public LevelObjective LevelObjective;

	[NonSerialized]
	public int QtdeCompleted;
}
[Serializable]
public class BoardLevelItems
{
	public List<BoardLevelItem> Items = new List<BoardLevelItem>();

	public BoardLevelItem GetItem(string _ItemName)
	{
		// Linear search by name; an unknown name gets a new entry with Qtde 0 appended, so the
		// method never returns null and the same name always maps to the same entry.
		foreach (BoardLevelItem item in this.Items)
		{
			if (item.Item == _ItemName)
			{
				return item;
			}
		}
		BoardLevelItem newItem = new BoardLevelItem
		{
			Item = _ItemName
		};
		this.Items.Add(newItem);
		return newItem;
	}

	public bool Completed()
	{
		// Stops at the first item still short of its count; an empty list counts as completed.
		foreach (BoardLevelItem item in this.Items)
		{
			if (item.QtdeCompleted < item.Qtde)
			{
				return false;
			}
		}
		return true;
	}
}
