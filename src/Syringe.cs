/// <summary>
/// The anaesthetic syringe.
/// </summary>
public class Syringe : InstrumentState
{
    /// <summary>
    /// True in levels with black teeth, where the syringe numbs them before they are pulled; false
    /// when it is used for the decayed and broken teeth.
    /// </summary>
    public bool BlackToothMode;
}
