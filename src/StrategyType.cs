/// <summary>
/// Names three strategies, Attack, Defense and Support, valued 0 to 2.
/// </summary>
public enum StrategyType
{
	Attack,
	Defense,
	Support
}
