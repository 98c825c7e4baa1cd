/// <summary>
/// Five briefing options; the first is set to 0 explicitly and the rest follow as 1 to 4.
/// </summary>
public enum CustomBriefingOptions {
    DefaultNagWaitOrPurchase = 0,
    DirectToPurchase,
    MultiplayerReminder,
    CustomMessage,
    FreeUnlock
}
