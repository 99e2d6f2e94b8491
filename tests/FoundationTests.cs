/*
 * Checks that a folio's receipt URL validates web URLs, empty values and files picked through
 * Misc.EncodeAsUrlPath, but rejects a raw Windows path.
 */
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using Xunit;

namespace POSCelulares.Tests;

public class FoundationTests
{
    [Theory]
    [InlineData(@"C:\Evidencias\folio 12.jpg", true, true)]
    [InlineData("https://example.com/folio12.jpg", false, true)]
    [InlineData("", false, true)]
    [InlineData(@"C:\Evidencias\folio 12.jpg", false, false)]
    public void ComprobanteUrl_AcceptsUrlsAndPickedFilesButNotRawPaths(string value, bool pickedFromDialog, bool valid)
    {
        // The same path passes only after EncodeAsUrlPath, as a dialog pick does.
        var folio = new FolioBitacora { ComprobanteEgresoUrl = pickedFromDialog ? Misc.EncodeAsUrlPath(value) : value };

        folio.ValidateAllProperties();

        Assert.Equal(valid, !folio.Errors.ContainsKey(nameof(FolioBitacora.ComprobanteEgresoUrl)));
    }
}
