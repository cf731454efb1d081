namespace Controller
{
    /// <summary>
    /// The twelve notes of the chromatic scale, sharps written as e.g. CSharp. Melody strings name
    /// a note by these member names after the octave digit, e.g. "4FSharp".
    /// </summary>
    public enum NoteName
    {
        C,
        CSharp,
        D,
        DSharp,
        E,
        F,
        FSharp,
        G,
        GSharp,
        A,
        ASharp,
        B
    }
}
