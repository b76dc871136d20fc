public enum UpdaterTypeEnum
{
    /// <summary>
    /// Chooses whether work runs from Update or from a coroutine.
    /// </summary>
    Update, //常规Update
    Coroutine, //常规协程
}
