/// <summary>
/// Marks an object that owns a StateMachine; states receive it in IState.enter.
/// </summary>
public interface IStatedObject {
}
