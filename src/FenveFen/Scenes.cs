namespace FenveFen
{
    /// <summary>
    /// One member a scene; each name equals the scene's name, so SceneLoader loads a scene by
    /// ToString() and reads the active one back with Utils.ToEnum.
    /// </summary>
    public enum Scenes
    {
        InitScene,
        OBTAVEL_Splash,
        Push,
        MainMenu,
        Cabinet,
        Corridor,
        Lift,
        /// <summary>
        /// The doctor's office where DentistsCabinetFirst greets the patient and shows the price.
        /// </summary>
        DentistsCabinetPatients,
        DentistsCabinet,
        RateMeScene,
        NewAdsDemo
    }
}
