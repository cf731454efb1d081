namespace Controller
{
    /// <summary>
    /// The moment of a level MusicController.PlayMusic is told about: the first placement, a
    /// later placement or removal, the first placement after a reset, and the win.
    /// </summary>
    public enum MusicState
    {
        Start,
        During,
        Reset,
        Win
    }
}
