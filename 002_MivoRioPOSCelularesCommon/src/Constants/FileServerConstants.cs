/*
 * Builds file-server URL parts at compile time; CuponesPath resolves to "/user_uploads/cupones"
 * from the private uploads prefix.
 */
namespace MivoRio.POSCelulares.Common.Constants;

public static class FileServerConstants
{
    private const string UserUploadsPath = "/user_uploads";
    public const string BaseUrl = "https://pos-files.example";
    public const string LogoTalleresPath = "/img/logo_talleres";
    public const string CuponesPath = UserUploadsPath + "/cupones";
}
