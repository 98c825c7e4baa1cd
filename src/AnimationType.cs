/// <summary>
/// Five animation kinds numbered 0 to 4, passed to ICharacter.perform to choose an animation.
/// </summary>
public enum AnimationType {
  STANDING,
  AIMING,
  SINGING,
  PUSHED,
  ARIA
}
