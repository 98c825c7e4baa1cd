/// <summary>
/// Marks the objects that carry an entity's networked state.
/// </summary>
public interface INetworkObject {
}
