/// <summary>
/// Values 1, 2 and 4 are separate bits, so platforms can be combined bitwise.
/// </summary>
public enum TargetBuildFlags
{
    Android = 1,
    IOS = 2,
    Windows = 4,
}
