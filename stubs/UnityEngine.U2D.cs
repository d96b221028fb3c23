// Stands in for UnityEngine.U2D: a SpriteAtlas holding the sprites the scene gives it (Sprites); like
// Unity it hands out copies named "<name>(Clone)".
using System.Collections.Generic;

namespace UnityEngine.U2D
{
	public class SpriteAtlas : Object
	{
		public List<Sprite> Sprites = new List<Sprite>();

		public int spriteCount => Sprites.Count;

		public int GetSprites(Sprite[] sprites)
		{
			int n = Mathf.Min(sprites.Length, Sprites.Count);
			for (int i = 0; i < n; i++)
				sprites[i] = Clone(Sprites[i]);
			return n;
		}

		public Sprite GetSprite(string name)
		{
			var sprite = Sprites.Find(s => s.name == name);
			return sprite == null ? null : Clone(sprite);
		}

		static Sprite Clone(Sprite sprite)
		{
			return new Sprite { rect = sprite.rect, name = sprite.name + "(Clone)" };
		}
	}
}
