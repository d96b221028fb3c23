/*
 * Slide-in panel that builds one EditorLevelItem toggle per sprite and moves on or off screen with
 * DOTween.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EditorLevelItems : MonoBehaviour
{
	public GameObject Prefab;

	public RectTransform Content;

	public ToggleGroup ToggleGroup;

	public List<Sprite> Sprites = new List<Sprite>();

	public bool Visible = true;

	public static EditorLevelItems instance;

	public List<EditorLevelItem> LevelItems = new List<EditorLevelItem>();

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Lays the buttons out two per row: X alternates between -68 and 71, and Y drops by 45 after
	/// each pair. Three sprites therefore land at (-68,-28), (71,-28) and (-68,-73).
	/// </summary>
	void Start ()
	{
		this.gameObject.SetActive(true);
		this.Visible = false;
		int X = -68;
		int Y = -28;
		foreach (var sprite in this.Sprites)
		{
			GameObject button = Instantiate(Prefab);
			button.name = "btLevelItem";
			button.GetComponent<RectTransform>().SetParent(Content);
			button.GetComponent<RectTransform>().anchoredPosition = new Vector2(X, Y);

			button.GetComponent<EditorLevelItem>().Image.sprite = sprite;
			// Sharing one ToggleGroup lets only one item be selected at a time.
			button.GetComponent<Toggle>().group = this.ToggleGroup;

			this.LevelItems.Add(button.GetComponent<EditorLevelItem>());

			if (X == -68)
			{
				X = 71;
			}
			else
			{
				Y -= 45;
				X = -68;
			}
		}
	}

	public void Show()
	{
		// The Visible guard matters because the move is relative, so a repeated Show would
		// otherwise shift the panel another 500 units.
		if (this.Visible == false)
		{
			transform.DOLocalMoveX(500, 0.5f).SetRelative().SetEase(Ease.OutBack);
			this.Visible = true;
		}
	}

	public void Hide()
	{
		// Same guard as Show, so repeated Hide calls cannot push the panel 500 units further each
		// time.
		if (this.Visible)
		{
			transform.DOLocalMoveX(-500, 0.5f).SetRelative().SetEase(Ease.InBack);
			this.Visible = false;
		}
	}

	// Update is called once per frame
	void Update () 
	{
	
	}
}
