// Stands in for CameraPlay's camera effects: keeps the camera; the effects draw nothing.
using UnityEngine;

public static class CameraPlay
{
	public static Camera CurrentCamera;

	// The stand-in cameras map screen to world one to one.
	public static float PosScreenX(Vector3 position) => position.x;
	public static float PosScreenY(Vector3 position) => position.y;

	public static void Pinch(float sx, float sy, float time, float size) { }
	public static void Shockwave(float sx, float sy, float time, float size) { }
}
