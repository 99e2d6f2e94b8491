/*
 * Error codes kept as strings that mix short numeric codes, HTTP-style status numbers and
 * descriptive names, so callers compare text rather than integers.
 */
namespace MivoRio.POSCelulares.Common.Constants;

public static class ErrorCodes
{
    public const string Unspecified = "0";
    public const string RequiredValueEmpty = "1";

    public const string NotValid = "2";
    public const string EntityIdMismatch = "3";

    //Very similar to RequiredValueEmpty, but to prevent confusion it gets it's own code
    public const string UniqueConstraint = "4";
    public const string FundsNotEnough = "FundsNotEnough";
    public const string MaxOrdersCount = "MaxOrdersCount";

    //User Auth
    public const string UsernameTaken = "UsernameTaken";
    public const string PasswordNotValid = "PasswordNotValid";
    /// <summary>
    /// Text such as "401" never equals the integer 401, so convert explicitly when matching against
    /// HTTP status values.
    /// </summary>
    public const string Unauthorized = "401";
    public const string Forbidden = "403";
    public const string NotFound = "404";
    public const string Conflict = "409";
    public const string DevicesResetLock = "devices_reset_lock";

    public const string B01 = "B01";
    public const string NegativeStock = "NegativeStock";
}
