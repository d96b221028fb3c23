/*
 * Asset holding a trophy's number, its three tier targets and diamond rewards, and whether
 * progress may be shown.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "Trophy", menuName = "Trophy", order = 1)]
public class TrophyConfig : ScriptableObject
{
    public int TrophyNumber;
	public int Progress1;
	public int Progress2;
	public int Progress3;
	public int Reward1;
	public int Reward2;
	public int Reward3;
    public bool CanShowProgress = true;
}
