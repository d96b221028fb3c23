/*
 * Editor widget for one level goal. Every FixedUpdate it rebinds to the matching objective on the
 * editor's board and refreshes its label. For token goals it also refreshes the sprite and
 * visibility. It then clamps the count against how many matching obstacles the board holds. Plus
 * and Minus change the count by 1, by 10 with Left Shift or by 100 with Left Alt, and the next
 * FixedUpdate reapplies the cap.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class EditorBoardObjective : MonoBehaviour
{
	public BoardObjective Objective;

	public BoardObjectiveType ObjectiveType;

	public TextMeshProUGUI label;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	private void FixedUpdate()
	{
		// Rebinding on every step keeps the widget pointing at the current objectives after a
		// level load assigns a new Objectives object to the board.
		switch (this.ObjectiveType)
		{
			case BoardObjectiveType.Box:
				Objective = BoardEditor.instance.Board.Objectives.Box;
				label.text = "x " + Objective.Qtde;
				break;
			case BoardObjectiveType.Chain:
				Objective = BoardEditor.instance.Board.Objectives.Chain;
				label.text = "x " + Objective.Qtde;
				break;
			case BoardObjectiveType.Rock:
				Objective = BoardEditor.instance.Board.Objectives.Rock;
				label.text = "x " + Objective.Qtde;
				break;
			case BoardObjectiveType.Earth:
				Objective = BoardEditor.instance.Board.Objectives.Earth;
				label.text = "x " + Objective.Qtde;
				break;
			case BoardObjectiveType.Metal:
				Objective = BoardEditor.instance.Board.Objectives.Metal;
				label.text = "x " + Objective.Qtde;
				break;
			case BoardObjectiveType.Ice:
				Objective = BoardEditor.instance.Board.Objectives.Ice;
				label.text = "x " + Objective.Qtde;
				break;
			case BoardObjectiveType.GoldNugget:
				Objective = BoardEditor.instance.Board.Objectives.EarthGoldNugget;
				label.text = "x " + Objective.Qtde;
				break;
			case BoardObjectiveType.GoldenTile:
				Objective = BoardEditor.instance.Board.Objectives.GoldTile;
				label.text = "x " + Objective.Qtde;
				break;
			case BoardObjectiveType.Token1:
				{
					Objective = BoardEditor.instance.Board.Objectives.Token1;
					// Token goals show an empty label at a count of zero and shrink to zero scale
					// while no sprite id is chosen.
					label.text = Objective.Qtde > 0 ? "x " + Objective.Qtde : "";
					transform.localScale = Objective.spriteId != "" ? new Vector3(0.3f, 0.3f, 0.3f) : Vector3.zero;
					GetComponent<Image>().sprite = Objective.GetSprite();
					break;
				}
			case BoardObjectiveType.Token2:
				{
					Objective = BoardEditor.instance.Board.Objectives.Token2;
					label.text = Objective.Qtde > 0 ? "x " + Objective.Qtde : "";
					transform.localScale = Objective.spriteId != "" ? new Vector3(0.3f, 0.3f, 0.3f) : Vector3.zero;
					GetComponent<Image>().sprite = Objective.GetSprite();
					break;
				}
			case BoardObjectiveType.Token3:
				{
					Objective = BoardEditor.instance.Board.Objectives.Token3;
					label.text = Objective.Qtde > 0 ? "x " + Objective.Qtde : "";
					transform.localScale = Objective.spriteId != "" ? new Vector3(0.3f, 0.3f, 0.3f) : Vector3.zero;
					GetComponent<Image>().sprite = Objective.GetSprite();
					break;
				}
			case BoardObjectiveType.Token4:
				{
					Objective = BoardEditor.instance.Board.Objectives.Token4;
					label.text = Objective.Qtde > 0 ? "x " + Objective.Qtde : "";
					transform.localScale = Objective.spriteId != "" ? new Vector3(0.3f, 0.3f, 0.3f) : Vector3.zero;
					GetComponent<Image>().sprite = Objective.GetSprite();
					break;
				}
			case BoardObjectiveType.Token5:
				{
					Objective = BoardEditor.instance.Board.Objectives.Token5;
					label.text = Objective.Qtde > 0 ? "x " + Objective.Qtde : "";
					transform.localScale = Objective.spriteId != "" ? new Vector3(0.3f, 0.3f, 0.3f) : Vector3.zero;
					GetComponent<Image>().sprite = Objective.GetSprite();
					break;
				}
		}

		// Defaults to the current count, so token goals are never capped.
		int MaxValue = Objective.Qtde;
		switch (ObjectiveType)
		{
			case BoardObjectiveType.Box:
				MaxValue = Board.board.Info.TotalBox;
				break;
			case BoardObjectiveType.Chain:
				MaxValue = Board.board.Info.TotalChain;
				break;
			case BoardObjectiveType.Rock:
				MaxValue = Board.board.Info.TotalRock;
				break;
			case BoardObjectiveType.Earth:
				MaxValue = Board.board.Info.TotalEarth;
				break;
			case BoardObjectiveType.Metal:
				MaxValue = Board.board.Info.TotalMetal;
				break;
			case BoardObjectiveType.Ice:
				MaxValue = Board.board.Info.TotalIce;
				break;
			case BoardObjectiveType.GoldNugget:
				// The gold nugget goal is forced to nuggets plus big rocks, e.g. 3 + 2 = 5,
				// whatever Plus or Minus set.
				MaxValue = Board.board.Info.TotalEarthGoldNugget + Board.board.Info.TotalBigRock;
				Objective.Qtde = MaxValue;
				break;
			case BoardObjectiveType.GoldenTile:
				// The golden tile goal is likewise always set to the board's gold tile total.
				MaxValue = Board.board.Info.TotalGold;
				Objective.Qtde = MaxValue;
				break;
		}

		// Caps obstacle goals at the number on the board: with 12 boxes placed, a count of 15
		// drops to 12.
		if (Objective.Qtde > MaxValue)
		{
			Objective.Qtde = MaxValue;
		}
	}

	public void Plus()
	{
		// Left Alt takes precedence when both modifiers are held; there is no upper limit here,
		// because FixedUpdate applies the cap.
		Objective.Qtde += Input.GetKey(KeyCode.LeftAlt) ? 100 : (Input.GetKey(KeyCode.LeftShift) ? 10 : 1);
	}

	public void Minus()
	{
		Objective.Qtde -= Input.GetKey(KeyCode.LeftAlt) ? 100 : (Input.GetKey(KeyCode.LeftShift) ? 10 : 1);
		// The count is floored at zero, so Minus with Alt held at a count of 40 gives 0, not -60.
		if (Objective.Qtde < 0)
		{
			Objective.Qtde = 0;
		}
	}
}
