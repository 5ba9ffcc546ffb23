/// <summary>
/// Kinds of corridor visitors.
/// </summary>
public enum ObsType
{
    /// <summary>
    /// A visitor walking along a lane; the default.
    /// </summary>
    Walking,
    /// <summary>
    /// A visitor on crutches who comes out of a door and then walks to a lane.
    /// </summary>
    Crutch
}
