/// <summary>
/// The dental probe that finds decayed teeth; it only needs the tool states of InstrumentState.
/// </summary>
public class Probe : InstrumentState
{
}
