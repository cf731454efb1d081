namespace Controller
{
    /// <summary>
    /// Whether a note sample is played forward (a block placed) or reversed (a block removed).
    /// </summary>
    public enum NoteType
    {
        Normal,
        Reversed
    }
}
