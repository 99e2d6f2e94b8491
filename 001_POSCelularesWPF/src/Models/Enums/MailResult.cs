/*
 * Mail result codes, OK, WrongAddress or EmptyAddress, with OK as the zero default.
 */
namespace POSCelulares_WPF.Models.Enums
{
    public enum MailResult
    {
        OK,
        WrongAddress,
        EmptyAddress
    }
}
