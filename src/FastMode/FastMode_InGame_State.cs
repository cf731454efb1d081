namespace FastMode
{
    /// <summary>
    /// What a running fast mode round is doing while FastModeState is InGame.
    /// </summary>
    public enum FastMode_InGame_State
    {
        GameRunning,
        LoadPuzzle,
        LevelUp,
        Pause,
        Revive,
        GameOverEffect,
        WaitForAnimationEndOnBacktoMenu
    }
}
