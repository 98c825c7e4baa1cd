/// <summary>
/// Explicit values make Disabled 0, so the default is Disabled and casting to int gives 1 or 0.
/// </summary>
public enum BullState {
    Enabled = 1,
    Disabled = 0
}
