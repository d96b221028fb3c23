/*
 * Palette entry for one level item, matched by its sprite name. FixedUpdate looks up the item's
 * settings and counts the level items with that sprite already on the board, showing each number
 * only when it is above zero. Click selects this sprite for placement, and Plus and Minus adjust
 * the item's Qtde, never below zero.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class EditorLevelItem : MonoBehaviour 
{
	public Image Image;

	public TextMeshProUGUI labelLevel;

	public TextMeshProUGUI labelToAppear;

	public BoardLevelItem item;

	public int Qtde;

	// Use this for initialization
	void Start () 
	{	
	
	}

	void FixedUpdate()
	{
		if (Image.sprite)
		{
			item = Board.board.LevelItems.GetItem(Image.sprite.name);
		}

		this.Qtde = 0;
		// The count is rebuilt from zero on every step, so removals on the board show up at once.
		for (var i = 0; i < Board.board.LevelItemsList.Count; i++)
		{
			if (Board.board.LevelItemsList[i].ItemSprite.sprite.name == Image.sprite.name)
			{
				this.Qtde += 1;
			}
		}

		labelLevel.text = this.Qtde.ToString();
		labelLevel.gameObject.SetActive(this.Qtde > 0);

		labelToAppear.text = item.Qtde.ToString();
		labelToAppear.gameObject.SetActive(item.Qtde > 0);
	}

	public void Click()
	{
		BoardEditor.instance.ActiveOperation = EditorOperation.LevelItem;
		BoardEditor.instance.ActiveLevelItem = Image.sprite;
	}

	public void Plus()
	{
		item.Qtde += 1;
	}

	public void Minus()
	{
		item.Qtde -= 1;
		if (item.Qtde < 0)
		{
			item.Qtde = 0;
		}
	}
}
