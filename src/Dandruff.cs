/// <summary>
/// The germ zapper. Each germ the player taps is counted, and once every germ of the level is gone
/// the tool is put away.
/// </summary>
public class Dandruff : InstrumentState
{
    public static Dandruff Instance;

    private int killedBacteriums;

    void Awake()
    {
        Instance = this;
    }

    public void RemoveBact()
    {
        killedBacteriums++;

        if (killedBacteriums >= SpawnManager.Instance.Bacteriums.Count)
        {
            Deactivate();
        }
    }
}
