namespace Components.Easing
{
    /// <summary>
    /// Easing curves; Linear, the first, is the default.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutElastic
    }
}
