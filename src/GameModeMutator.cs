/// <summary>
/// Five game mutators; None is 0, so an unset field means no mutator.
/// </summary>
public enum GameModeMutator {
    None,
    Santa,
    Penguin,
    SumoDash,
    BounceBowl
}
