/// <summary>
/// Four mode states numbered 0 to 3, with Default as the default value.
/// </summary>
public enum MusicalChairsMode {
    Default,
    Hiding,
    Rotating,
    Stopped
}
