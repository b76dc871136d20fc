namespace Components.UI
{
    /// <summary>
    /// The kind of view a native back is given to: every view is a plain one.
    /// </summary>
    public enum ViewType
    {
        Normal
    }
}
