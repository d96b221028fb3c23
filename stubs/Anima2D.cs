// Stands in for Anima2D: the sprite mesh renderer keeps its colour.
using UnityEngine;

namespace Anima2D
{
	public class SpriteMeshInstance : MonoBehaviour
	{
		public Color color = Color.white;
	}
}
