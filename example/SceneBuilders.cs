using UnityEngine;

/// <summary>
/// Registers the builder of every scene the game reaches; the splash and push scenes hold nothing.
/// </summary>
public static class SceneBuilders
{
    public static void RegisterAll()
    {
        Host.RegisterScene("InitScene", MenuScenes.Init);
        Host.RegisterScene("OBTAVEL_Splash", () => Make.MainCamera());
        Host.RegisterScene("Push", () => Make.MainCamera());
        Host.RegisterScene("MainMenu", MenuScenes.MainMenu);
        Host.RegisterScene("RateMeScene", MenuScenes.RateMe);
        Host.RegisterScene("Cabinet", CabinetScene.Build);
        Host.RegisterScene("Corridor", CorridorScene.Build);
        Host.RegisterScene("Lift", CorridorScene.BuildLift);
        Host.RegisterScene("DentistsCabinetPatients", PatientScene.Build);
        Host.RegisterScene("DentistsCabinet", ChairScene.Build);
    }
}
