/*
 * Objectives dialog that asks the board editor to refresh its objective data whenever it is shown,
 * and closes itself through Dialogs.
 */
using UnityEngine;

public class EditorLevelObjectives : MonoBehaviour 
{
	public GameObject[] Objectives;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	private void OnEnable()
	{
		if (BoardEditor.instance)
		{
			BoardEditor.instance.UpdateBoardObjectives();
		}
	}

	public void Close()
	{
		Dialogs.CloseDialog(GetComponent<Dialog>());
	}
}
