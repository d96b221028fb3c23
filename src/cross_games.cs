// JSON root of the cross-promotion list games.txt: {"Games":[{"AvatarImageName":...}]}.
using System;
using System.Collections.Generic;

[Serializable]
public class cross_games
{
	public List<GameItem> Games = new List<GameItem>();

	[Serializable]
	public class GameItem
	{
		public string AvatarImageName;
	}
}
