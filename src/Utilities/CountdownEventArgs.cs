using System;

namespace TalvaVel.DeskRest.Utilities;

/// <summary>
///     Represents countdown event arguments.
/// </summary>
internal class CountdownEventArgs : EventArgs
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="CountdownEventArgs" /> class.
    /// </summary>
    /// <param name="remaining"></param>
    public CountdownEventArgs(TimeSpan remaining)
    {
        // Prepared carries the full configured time; Ticked carries what is left after the latest
        // interval.
        Remaining = remaining;
    }

    /// <summary>
    ///     Gets the remaining countdown.
    /// </summary>
    public TimeSpan Remaining { get; }
}
