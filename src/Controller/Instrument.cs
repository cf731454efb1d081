namespace Controller
{
    /// <summary>
    /// The instruments, numbered as GameData.Instrument stores them.
    /// </summary>
    public enum Instrument
    {
        Piano = 0,
        Santur = 1,
        PanFlute = 2,
        Bells = 3,
        HangDrum = 4,
        Whistle = 5,
        Guitar = 6
    }
}
