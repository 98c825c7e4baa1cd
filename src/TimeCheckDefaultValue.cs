/// <summary>
/// Two explicit values, Now as 0 and EightDaysInThePast as 8.
/// </summary>
public enum TimeCheckDefaultValue {
    Now = 0, 
    EightDaysInThePast = 8
}
