/// <summary>
/// Grid constraint modes: flexible, or a fixed count of columns or rows.
/// </summary>
public enum EGridConstraint
{
    FLEXIBLE,
    FIXED_COLUMN_COUNT,
    FIXED_ROW_COUNT,
}
