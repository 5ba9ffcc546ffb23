/// <summary>
/// Screen shapes the napkins are laid out for: 16:9, 4:3, 16:10 and anything else.
/// </summary>
public enum Aspects
{
    wide,
    iPad,
    t1610,
    other
}
