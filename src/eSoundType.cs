/// <summary>
/// Lists SE, BGM and AMB as 0 to 2, followed by MAX with value 3.
/// </summary>
public enum eSoundType {
    SE,
    BGM,
    AMB,
    MAX
}
