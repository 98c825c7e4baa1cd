/// <summary>
/// Three device kinds numbered 0 to 2, so iPad is the default value.
/// </summary>
public enum DeviceType {
    iPad,
    iPhone,
    iPhoneRetina
}
