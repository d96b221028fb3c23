/// <summary>
/// None is 0; BoardEditor counts Chain, Ice and BigRock from Token.PresoPattern.
/// </summary>
public enum TabObstacle
{
	None = 0,
	Chain,
	Ice,
	BigRock
}
