/// <summary>
/// The age group chosen for the corridor run: two or five years old.
/// </summary>
public enum DifficultStates
{
    two,
    five
}

public static class LevelDifficultStateManager
{
    public static DifficultStates DifficultState = DifficultStates.two;
}
