/// <summary>
/// Eight toast colour choices, numbered from zero starting at Black.
/// </summary>
public enum ToastColor
{
    Black,
    Red,
    Purple,
    Magenta,
    Blue,
    Green,
    Yellow,
    Orange,
}
