namespace Components.Asynchronous
{
    /// <summary>
    /// The synchronous view of a result.
    /// </summary>
    public interface ISynchronizable<TResult>
    {
    }
}
