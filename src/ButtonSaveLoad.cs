/*
 * Level-slot button whose GameObject name holds the level number; LoadLevel and SaveOk first close
 * the topmost modal dialog and then parse that name.
 */
using UnityEngine;

public class ButtonSaveLoad : MonoBehaviour
{
	public bool Expert;

	public void LoadLevel()
	{
		if (Dialogs.Modals.Count > 0)
		{
			Dialogs.CloseDialog(Dialogs.Modals[Dialogs.Modals.Count - 1]);
		}

		BoardSaveLoad.Load(int.Parse(name), Expert);
	}

	public void SaveOk()
	{
		if (Dialogs.Modals.Count > 0)
		{
			Dialogs.CloseDialog(Dialogs.Modals[Dialogs.Modals.Count - 1]);
		}

		Board.board.Info.Level = int.Parse(name);
		Board.board.Info.Expert = Expert;
		BoardEditor.instance.SaveOk();
	}
}
