/*
 * Fills the save dialog with fixed slots for levels 1 to 150 in both the normal and the expert
 * list. Each button's colour shows its state: yellow for the level and mode being edited, blue
 * when a file already exists and black for an empty slot. Clicking a slot reaches
 * ButtonSaveLoad.SaveOk, which parses the button name as the level number.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EditorSaveLevel : MonoBehaviour
{
	public RectTransform Buttons;

	public RectTransform ButtonsExpert;

	public Sprite base_blue;

	public Sprite base_yellow;

	public Sprite base_black;

	/// <summary>
	/// Old buttons are cleared the same way as in the load dialog before the slots are rebuilt.
	/// </summary>
	private void OnEnable()
	{
		foreach (var bt in Buttons.GetComponentsInChildren<Button>())
		{
			if (bt.name != "Buttons")
			{
				Destroy(bt.gameObject);
			}
		}
		foreach (var bt in ButtonsExpert.GetComponentsInChildren<Button>())
		{
			if (bt.name != "ButtonsExpert")
			{
				Destroy(bt.gameObject);
			}
		}

		string DirPath = Path.Combine(Main.main.SaveFolder, "levels/");
		if (!Directory.Exists(DirPath))
		{
			Directory.CreateDirectory(DirPath);
		}

		for (int i = 1; i <= 150; i++)
		{
			GameObject button = (GameObject)Instantiate(Resources.Load("Prefabs/btSaveLevel"));
			button.transform.SetParent(Buttons.transform);
			button.GetComponent<RectTransform>().localScale = Vector3.one;
			if (Board.board.Info.Level == i && !Board.board.Info.Expert)
			{
				button.GetComponent<Image>().sprite = base_yellow;
			}
			else if (File.Exists(DirPath + (i < 10 ? "00" : (i < 100 ? "0" : "")) + i + ".txt"))
			{
				button.GetComponent<Image>().sprite = base_blue;
			}
			else
			{
				button.GetComponent<Image>().sprite = base_black;
			}

			button.name = i.ToString();
			button.GetComponentInChildren<TextMeshProUGUI>().text = i.ToString();
			button.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;



			GameObject buttonExpert = (GameObject)Instantiate(Resources.Load("Prefabs/btSaveLevel"));
			buttonExpert.transform.SetParent(ButtonsExpert.transform);
			buttonExpert.GetComponent<RectTransform>().localScale = Vector3.one;
			if (Board.board.Info.Level == i && Board.board.Info.Expert)
			{
				buttonExpert.GetComponent<Image>().sprite = base_yellow;
			}
			else if (File.Exists(DirPath + (i < 10 ? "00" : (i < 100 ? "0" : "")) + i + "e.txt"))
			{
				buttonExpert.GetComponent<Image>().sprite = base_blue;
			}
			else
			{
				buttonExpert.GetComponent<Image>().sprite = base_black;
			}

			// Only expert buttons set this flag here; normal buttons keep whatever value the
			// prefab holds.
			buttonExpert.GetComponent<ButtonSaveLoad>().Expert = true;
			buttonExpert.name = i.ToString();
			buttonExpert.GetComponentInChildren<TextMeshProUGUI>().text = i.ToString();
			buttonExpert.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
		}
	}
}
