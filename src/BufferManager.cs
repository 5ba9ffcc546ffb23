using System.Collections.Generic;

/// <summary>
/// Values handed from one scene to the next; they live for the whole run and are not saved.
/// </summary>
public static class BufferManager
{
    public enum Vars
    {
        /// <summary>
        /// The patient's name, picked in the corridor ("Racoon", "Cat", "Pig" or "Puma").
        /// </summary>
        Animal,
        /// <summary>
        /// "Start" on the way to the doctor's office, "Final" once the treatment is done.
        /// </summary>
        Cabitet,
        /// <summary>
        /// The Dictionary of Disease counts spawned for the current visit.
        /// </summary>
        Deseases
    }

    static readonly Dictionary<Vars, object> vars = new Dictionary<Vars, object>();

    public static void SetVar(Vars key, object value)
    {
        vars[key] = value;
    }

    /// <summary>
    /// The stored value, or null when it was never set.
    /// </summary>
    public static object GetVar(Vars key)
    {
        object value;
        return vars.TryGetValue(key, out value) ? value : null;
    }
}
