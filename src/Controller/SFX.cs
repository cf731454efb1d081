/*
 * WorldController plays Swipe when the map changes world, ChapterPicker or ChapterLocked on a
 * world tap, and ButtonSoft for preview and fast mode.
 */
namespace Controller
{
    /// <summary>
    /// The interface sounds SFXController.PlaySFX plays.
    /// </summary>
    public enum SFX
    {
        Swipe,
        ChapterPicker,
        ChapterLocked,
        SuccessPanel,
        ButtonSoft,
        Hint,
        ToggleMenu,
        Refresh,
        FastModeCorrectBlock,
        FastModeWrongBlock,
        AddedTime,
        Countdown
    }
}
