using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The doctor's cabinet: the intro speech, the phone call and the walk out to the corridor.
/// </summary>
public static class CabinetScene
{
    /// <summary>
    /// The camera (with the Zoom/Revert animator), the Cabinet, the ringing phone with its handset,
    /// the case and its shadow on the floor, the character whose clips call back through
    /// PeppasController, and Canvas/Dialog.
    /// </summary>
    public static void Build()
    {
        var cameraAnimator = Make.MainCamera().gameObject.Add<Animator>();

        var cabinet = Make.Obj("Cabinet").Add<Cabinet>();

        var phone = Make.Obj("Phone", null, 2.5f, -0.5f);
        var phoneAnimator = phone.Add<Animator>();
        var handset = Make.Obj("Handset", phone.transform, 0, 0.2f).Sprite(0.7f, 0.3f);

        var caseDropped = Make.Obj("Case", null, -1.5f, -3f).Sprite(1.2f, 0.8f);
        var caseShadow = Make.Obj("CaseShadow", null, -1.5f, -3.4f).Sprite(1.4f, 0.3f);

        var peppa = Make.Obj("Peppa", null, 1.5f, -1.5f);
        var peppaAnimator = peppa.Add<Animator>();
        peppa.Add<PeppasController>().GameSceneManager = cabinet;

        // The phone clip: the receiver is lifted, "hello" starts the talk (Cabinet plays hp-4 and
        // then sets GoAway), and the receiver goes down. SayAllo and PhoneDroping share a time:
        // the stand-in enters GoAway as soon as it is set, and with no sound clips hp-4 lasts no
        // time, so a later PhoneDroping would never be sent.
        peppaAnimator.AddState("PhoneAnswering", 2f, (0.5f, "PhoneLifting"), (1.2f, "SayAllo"), (1.2f, "PhoneDroping"));
        // The walk out: the case is picked up, a few steps, and the corridor loads at the end.
        peppaAnimator.AddState("GoAway", 3f, (0.5f, "CaseLifting"), (1f, "Step"), (1.5f, "Step"), (2f, "Step"), (2.5f, "Step"), (3f, "StartNextScene"));

        var canvas = Make.Ui("Canvas");
        var dialog = Make.Ui("Dialog", canvas.transform, 0, -250).Add<Text>();

        cabinet.phoneDropped = handset;
        cabinet.caseDropped = caseDropped;
        cabinet.caseShadow = caseShadow;
        cabinet.phonesAnimator = phoneAnimator;
        cabinet.peppasAnimator = peppaAnimator;
        cabinet.camerasAnimator = cameraAnimator;
        cabinet.dialog = dialog;
    }
}
