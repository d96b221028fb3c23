// Stands in for the ToJ mask component: keeps whether masking is on.
using UnityEngine;

namespace ToJ
{
	public class Mask : MonoBehaviour
	{
		public bool IsMaskingEnabled = true;
	}
}
