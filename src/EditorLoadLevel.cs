/*
 * Fills the load dialog with one button per saved level file, sorting normal and expert files into
 * two separate lists.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EditorLoadLevel : MonoBehaviour
{
	public RectTransform Buttons;

	public RectTransform ButtonsExpert;

	public Sprite base_blue;

	public Sprite base_yellow;

	public Sprite base_black;

	/// <summary>
	/// Rebuilt on every enable. Destroy only takes effect at the end of the frame, so the old
	/// buttons disappear after the new ones have been added.
	/// </summary>
	private void OnEnable()
	{
		foreach (var bt in Buttons.GetComponentsInChildren<Button>())
		{
			// The name check skips the container itself, which GetComponentsInChildren also
			// returns when the container has a Button.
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
		Debug.Log(DirPath);

		var dir = new DirectoryInfo(DirPath);
		var files = dir.GetFiles("*.txt");

		foreach (FileInfo fileInfo in files)
		{
			string nome = Path.GetFileNameWithoutExtension(fileInfo.Name);
			// Any 'e' in the file name marks an expert file; "007e" becomes "007" and goes into
			// the expert list.
			bool expert = nome.Contains("e");
			nome = nome.Replace("e", "");
			// Skips any other text file, whose name is not a level number.
			if (!int.TryParse(nome, out _))
			{
				continue;
			}
			GameObject button = (GameObject)Instantiate(Resources.Load("Prefabs/btLoadLevel"));
			button.transform.SetParent(expert ? ButtonsExpert.transform : Buttons.transform);
			button.GetComponent<RectTransform>().localScale = Vector3.one;
			button.GetComponent<Image>().sprite = base_blue;
			// Parsing drops the padding, so "007" matches level 7; the level and mode currently
			// being edited get the yellow sprite.
			if (Board.board.Info.Level.ToString() == int.Parse(nome).ToString() && Board.board.Info.Expert == expert)
			{
				button.GetComponent<Image>().sprite = base_yellow;
			}

			button.GetComponent<ButtonSaveLoad>().Expert = expert;
			// The button name holds the level text that ButtonSaveLoad parses when clicked.
			button.name = nome;
			button.GetComponentInChildren<TextMeshProUGUI>().text = nome;
			button.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
		}
	}
}
