using DG.Tweening;
using UnityEngine;

/// <summary>
/// The saliva ejector. At the end of every level it goes into the mouth, sucks, comes back out,
/// and the visit ends.
/// </summary>
public class SalivaTube : MonoBehaviour
{
    /// <summary>
    /// Set by the levels that show the next-tooth button.
    /// </summary>
    public bool CanShowNext;

    [Tooltip("World point inside the patient's mouth")]
    public Vector3 MouthPosition = new Vector3(0f, -0.5f, 0f);
    public float MoveTime = 1f;
    public string SuctionSound = "Slunootsos";

    private bool isEjecting;

    /// <summary>
    /// Runs once: in, suction for the length of its sound, out, then the level is counted as done,
    /// the office is told the treatment is over ("Final") and the office scene is loaded.
    /// </summary>
    public void Edject()
    {
        if (isEjecting)
        {
            return;
        }
        isEjecting = true;

        Vector3 outPosition = transform.position;
        Vector3 inPosition = new Vector3(MouthPosition.x, MouthPosition.y, outPosition.z);

        transform.DOMove(inPosition, MoveTime).SetEase(Ease.OutBack).OnComplete(() =>
        {
            AudioController.PlaySound(SuctionSound);
            DOVirtual.DelayedCall(AudioController.GetSoundLength(SuctionSound), () =>
            {
                transform.DOMove(outPosition, MoveTime).OnComplete(EndVisit);
            });
        });
    }

    private void EndVisit()
    {
        ProgressManager.SetLevel(ProgressManager.GetLevel() + 1);
        RangChange.isRangShow = true;
        BufferManager.SetVar(BufferManager.Vars.Cabitet, "Final");
        FenveFen.SceneLoader.Instance.SwitchToScene(FenveFen.Scenes.DentistsCabinetPatients);
    }
}
