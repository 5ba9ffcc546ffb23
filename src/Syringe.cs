using UnityEngine;

/// <summary>
/// The anaesthetic syringe. While it is not Disabled it pulls the black teeth it touches, or, for
/// the decayed and broken teeth, counts the anaesthesia points it touches.
/// </summary>
public class Syringe : InstrumentState
{
    /// <summary>
    /// True in levels with black teeth, where the syringe numbs them before they are pulled; false
    /// when it is used for the decayed and broken teeth.
    /// </summary>
    public bool BlackToothMode;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (State == InstrumentsStates.Disabled)
        {
            return;
        }

        SpawnManager spawn = SpawnManager.Instance;
        Tooth tooth = other.GetComponent<Tooth>();

        if (BlackToothMode)
        {
            if (other.gameObject.layer == 11 && tooth)
            {
                tooth.Pull();
            }
        }
        else if (System.Array.IndexOf(spawn.AnastesiaPoints, other.gameObject) >= 0)
        {
            // Each point counts once: its area goes off. With the last one the syringe is put
            // away and the minigame's tools come, or the level ends when it has no tooth to treat.
            other.enabled = false;
            spawn.DereaseSyringePoints();

            if (spawn.SyringePoints == 0)
            {
                Deactivate();
                spawn.ShowMinigame();
                spawn.canAlert = true;
                spawn.MoveCameraToNext();

                if (spawn.ToothsToZoom.Count == 0)
                {
                    spawn.HideMinigameNapkin();
                }
            }
        }
    }
}
