using UnityEngine;

public enum InstrumentsStates
{
    /// <summary>
    /// In use: the tool works on what it touches.
    /// </summary>
    Active,
    /// <summary>
    /// Lying under its napkin, ready to be taken.
    /// </summary>
    Covered,
    /// <summary>
    /// Put away: the tool does nothing.
    /// </summary>
    Disabled
}

/// <summary>
/// The state of a treatment tool. A disabled tool also turns off its collider, so it no longer
/// touches teeth or germs.
/// </summary>
public class InstrumentState : MonoBehaviour
{
    public InstrumentsStates State = InstrumentsStates.Active;

    public void Cover()
    {
        SetState(InstrumentsStates.Covered);
    }

    public void Activate()
    {
        SetState(InstrumentsStates.Active);
    }

    public void Deactivate()
    {
        SetState(InstrumentsStates.Disabled);
    }

    private void SetState(InstrumentsStates state)
    {
        State = state;

        Collider2D area = GetComponent<Collider2D>();
        if (area)
        {
            area.enabled = state != InstrumentsStates.Disabled;
        }
    }
}
