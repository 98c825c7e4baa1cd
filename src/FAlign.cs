/// <summary>
/// Five alignment values declared on one line, so LEFT is 0 and the default.
/// </summary>
public enum FAlign {
    LEFT, RIGHT, TOP, BOTTOM, CENTER
}
