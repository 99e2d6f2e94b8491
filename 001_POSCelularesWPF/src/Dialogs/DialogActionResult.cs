/*
 * Identifies which dialog button produced a result; NotSet, the first member, is the default
 * value.
 */
namespace POSCelulares_WPF.Dialogs
{
    public enum DialogActionResult
    {
        NotSet,
        PrimaryButton,
        SecondaryButton,
        TertiaryButton
    }
}
