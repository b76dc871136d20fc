/// <summary>
/// Lists three anchor presets, MIDDLE, TOP and BUTTOM, in that order.
/// </summary>
public enum AnchorPreSet
{
    MIDDLE,
    TOP,
    BUTTOM,
}
