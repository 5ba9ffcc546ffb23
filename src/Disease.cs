/// <summary>
/// What a tooth or the mouth can suffer from; SpawnManager counts each kind still untreated.
/// </summary>
public enum Disease
{
    Caries,
    /// <summary>
    /// A broken tooth with a part missing.
    /// </summary>
    Partless,
    Black,
    Yellow,
    Garbage,
    Bacteries,
    Smell
}
