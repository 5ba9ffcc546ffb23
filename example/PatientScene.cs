using UnityEngine;

/// <summary>
/// The doctor's office with the patient (DentistsCabinetPatients): the doctor, the four patients of
/// whom DentistsCabinetFirst shows the one picked in the corridor, and the price board.
/// </summary>
public static class PatientScene
{
    /// <summary>
    /// The camera stands at z -150, where the final visit puts it again when it zooms on the
    /// patient. The patients wait inactive under "Patients" in the order DentistsCabinetFirst picks
    /// them (Racoon, Cat, Pig, Puma). The board waits above the screen at the spot HidePrice sends
    /// it back to.
    /// </summary>
    public static void Build()
    {
        Make.MainCamera(-150, 5);

        var patients = Make.Obj("Patients", null, 0.74f, 0.78f);
        foreach (var animal in new[] { "Racoon", "Cat", "Pig", "Puma" })
        {
            Patient(animal, patients.transform);
        }

        // The doctor with her pupils, which PeppaLookAtAndTalk turns towards the patient.
        var peppa = Make.Obj("Peppa", null, -2.5f, -0.5f);
        var doctor = peppa.Add<Animator>();
        var pupil1 = Make.Obj("PeppasPupil1", peppa.transform, -0.2f, 0.33f);
        var pupil2 = Make.Obj("PeppasPupil2", peppa.transform, 0f, 0.28f);

        // The instrument case in front of the chair, hidden on the final visit.
        var caseRenderer = Make.Obj("Case", null, 2.5f, -2.5f).Sprite(3, 2);

        var board = Make.Obj("Price", null, -2.52f, 10.17f);
        board.Add<Price>();

        // Dims the office behind the price board while it shows.
        var fader = Make.Obj("Fader").Sprite(20, 12);
        fader.enabled = false;

        var office = Make.Obj("DentistsCabinetFirst").Add<DentistsCabinetFirst>();
        office.Patients = patients.transform;
        office.Peppa = doctor;
        office.Case = caseRenderer;
        office.PeppasPupil1 = pupil1.transform;
        office.PeppasPupil2 = pupil2.transform;
        office.PriceTransform = board.transform;
        office.Fader = fader;

        // The pause canvas, whose main-menu button is the way out after the final visit.
        CorridorScene.Pause(Make.Ui("Canvas"));
    }

    /// <summary>
    /// An inactive patient with its smile (hidden until the Joy state shows it) and the states its
    /// Animator plays: MouthOpen on the first visit, Joy on the final one, GoAway after the advice.
    /// Joy sends no event: its events would reach only Patient, which has no way to the doctor, so
    /// DentistsCabinetFirst.PeppaLookAtAndTalk after it is left to a call command.
    /// </summary>
    static void Patient(string name, Transform parent)
    {
        var go = Make.Obj(name, parent);
        var smile = Make.Obj("Smile", go.transform, 0, 0.2f).Sprite(0.6f, 0.3f);
        smile.enabled = false;
        go.Add<Patient>().Smile = smile;

        var animator = go.Add<Animator>();
        animator.AddState("MouthOpen", 1f);
        animator.AddState("Joy", 3f).behaviours.Add(new ChangeSprite());
        animator.AddState("GoAway", 2f);

        go.SetActive(false);
    }
}
