/// <summary>
/// Fifteen event categories numbered 0 to 14, starting at Basic.
/// </summary>
public enum TLEventType
{
    Basic,
    Application,
    Game,
    Scene,
    State,
    Level,
    Diorama,
    UserInput,
    Entity,
    Effect,
    Tweener,
    UIEffect,
    Item,
    Spotlight,
    Achievement
}
