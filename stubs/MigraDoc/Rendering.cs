// Compile-only stand-in for PDFsharp-MigraDoc-GDI 1.50.5147, used where NuGet does not serve it;
// written from the app's callers. The app never runs on this platform.

using System;
using MigraDoc.DocumentObjectModel;

namespace MigraDoc.Rendering
{
    public class PdfDocumentRenderer
    {
        public PdfDocumentRenderer() => throw new PlatformNotSupportedException();
        public Document Document { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public PdfSharp.Pdf.PdfDocument PdfDocument { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public void RenderDocument() => throw new PlatformNotSupportedException();
    }
}

namespace PdfSharp.Pdf
{
    public sealed class PdfDocument
    {
        public void Save(string path) => throw new PlatformNotSupportedException();
    }
}
