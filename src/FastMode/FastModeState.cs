namespace FastMode
{
    /// <summary>
    /// The screens of fast mode. The start screen has three names: FastModeController sets it as
    /// InMenu, the menu code reads it as Count_300 and the menu animation as TutScreen.
    /// </summary>
    public enum FastModeState
    {
        InGame,
        Countdown,
        InMenu,
        Count_300 = InMenu,
        TutScreen = InMenu
    }
}
