/// <summary>
/// Three values where Null is 0, so an unset AIState field reads as Null.
/// </summary>
public enum AIState {
	Null,
    Idle,
    Charge
}
