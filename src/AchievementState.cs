/// <summary>
/// Four achievement states; Available is 0 and is therefore the default value.
/// </summary>
public enum AchievementState {
    Available,
	CompletedLocal,
    CompletedRemoteReported,
	Locked
}
