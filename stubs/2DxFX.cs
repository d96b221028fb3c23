// Stands in for 2DxFX's gold effect: keeps its alpha.
using UnityEngine;

public class _2dxFX_GoldFX : MonoBehaviour
{
	public float _Alpha = 1f;
}
