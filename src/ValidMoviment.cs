/*
 * Describes one possible swap between two board tabs, with the direction for its hint arrow and
 * the match count it would produce. The count is worked out when the move is built.
 */
using System;

[Serializable]
public class ValidMoviment
{
	public BoardTab Origem;

	public BoardTab Destino;

	public int QtdeMatch;

	public HintArrowDirection HintArrowDirection;

	public ValidMoviment(BoardTab _origem, BoardTab _destino, HintArrowDirection _direction)
	{
		this.Origem = _origem;
		this.Destino = _destino;
		this.HintArrowDirection = _direction;
		this.UpdateQtdeMatch();
	}

	public void UpdateName()
	{
	}

	public void UpdateQtdeMatch()
	{
		// The count comes from Origem checked against Destino's token, so call this again after
		// the board changes to keep QtdeMatch current.
		this.QtdeMatch = this.Origem.CheckCombinadosComSeEstiverComOutroToken(this.Destino.Token);
		this.UpdateName();
	}
}
