// The board's camera controller; the level ends its zoom through AcabaZoom.
using DG.Tweening;
using UnityEngine;

public class BoardCamera : MonoBehaviour
{
	public static BoardCamera instance;

	void Awake()
	{
		instance = this;
	}

	/// <summary>Ends the zoom: any zoom tween on the camera is completed at once.</summary>
	public void AcabaZoom()
	{
		transform.DOKill(true);
	}
}
