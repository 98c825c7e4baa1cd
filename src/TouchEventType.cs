/// <summary>
/// Six touch event kinds passed to IEntityLogic.handleTouch; press is 0.
/// </summary>
public enum TouchEventType {
    press,
    release,
    releaseOutside,
    rollIn,
    rollOut,
    move
}
