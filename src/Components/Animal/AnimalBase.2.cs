using UnityEngine;

namespace Components.Animal
{
    /// <summary>
    /// Parameterless callback that reports a bool result back to its caller.
    /// </summary>
    public delegate bool DriveUpdater();
}
