/// <summary>
/// Five impact directions; None is 0, so an unset value means no direction.
/// </summary>
public enum ImpactFromDirection {
    None,
    Back,
    Front,
    Left,
    Right
}
