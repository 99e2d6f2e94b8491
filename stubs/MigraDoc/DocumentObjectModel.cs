// Compile-only stand-in for PDFsharp-MigraDoc-GDI 1.50.5147, used where NuGet does not serve it;
// written from the app's callers. The app never runs on this platform.

using System;
using System.Collections;
using MigraDoc.DocumentObjectModel.Fields;
using MigraDoc.DocumentObjectModel.Shapes.Charts;
using MigraDoc.DocumentObjectModel.Tables;

namespace MigraDoc.DocumentObjectModel
{
    /// <summary>
    /// Every member declared in this file throws PlatformNotSupportedException, where MigraDoc
    /// builds and edits the document tree; only the StyleNames constants and the enum values behave
    /// as in the library.
    /// </summary>
    public abstract class DocumentObject
    {
        public Section Section => throw new PlatformNotSupportedException();
    }

    public abstract class DocumentObjectCollection : DocumentObject, IEnumerable
    {
        public int Count => throw new PlatformNotSupportedException();
        public IEnumerator GetEnumerator() => throw new PlatformNotSupportedException();
    }

    public sealed class Document : DocumentObject
    {
        /// <summary>
        /// MigraDoc's constructor makes an empty document; this one throws, so any code path that
        /// builds a report fails at its first step here.
        /// </summary>
        public Document() => throw new PlatformNotSupportedException();
        public Styles Styles => throw new PlatformNotSupportedException();
        public void Add(Section section) => throw new PlatformNotSupportedException();
    }

    public class Section : DocumentObject
    {
        public Section() => throw new PlatformNotSupportedException();
        public PageSetup PageSetup => throw new PlatformNotSupportedException();
        public HeadersFooters Headers => throw new PlatformNotSupportedException();
        public HeadersFooters Footers => throw new PlatformNotSupportedException();
        public Paragraph AddParagraph() => throw new PlatformNotSupportedException();
        public Paragraph AddParagraph(string paragraphText, string style) => throw new PlatformNotSupportedException();
        public Table AddTable() => throw new PlatformNotSupportedException();
        public void Add(Chart chart) => throw new PlatformNotSupportedException();
    }

    public class HeadersFooters : DocumentObject
    {
        public HeaderFooter Primary => throw new PlatformNotSupportedException();
    }

    public class HeaderFooter : DocumentObject
    {
        public Paragraph AddParagraph() => throw new PlatformNotSupportedException();
    }

    public class PageSetup : DocumentObject
    {
        public PageFormat PageFormat { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public Orientation Orientation { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public Unit LeftMargin { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public Unit RightMargin { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public Unit TopMargin { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public Unit BottomMargin { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public Unit HeaderDistance { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public Unit FooterDistance { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public static void GetPageSize(PageFormat pageFormat, out Unit pageWidth, out Unit pageHeight) => throw new PlatformNotSupportedException();
    }

    public class Paragraph : DocumentObject
    {
        public ParagraphFormat Format => throw new PlatformNotSupportedException();
        public string Style { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public Text AddText(string text) => throw new PlatformNotSupportedException();
        public Character AddTab() => throw new PlatformNotSupportedException();
        public FormattedText AddFormattedText(string text, TextFormat textFormat) => throw new PlatformNotSupportedException();
        public PageField AddPageField() => throw new PlatformNotSupportedException();
        public NumPagesField AddNumPagesField() => throw new PlatformNotSupportedException();
    }

    public class Text : DocumentObject { }

    public class Character : DocumentObject { }

    public class FormattedText : DocumentObject { }

    public class ParagraphFormat : DocumentObject
    {
        public TabStop AddTabStop(Unit position, TabAlignment alignment) => throw new PlatformNotSupportedException();
        public bool KeepWithNext { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public Font Font => throw new PlatformNotSupportedException();
        public Shading Shading => throw new PlatformNotSupportedException();
        public Borders Borders => throw new PlatformNotSupportedException();
        public Unit SpaceBefore { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public Unit LeftIndent { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public Unit RightIndent { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    public class TabStop : DocumentObject { }

    public sealed class Style : DocumentObject
    {
        public string BaseStyle { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public Font Font => throw new PlatformNotSupportedException();
        public ParagraphFormat ParagraphFormat => throw new PlatformNotSupportedException();
    }

    public class Styles : DocumentObjectCollection
    {
        public Style this[string styleName] => throw new PlatformNotSupportedException();
        public Style AddStyle(string name, string baseStyleName) => throw new PlatformNotSupportedException();
    }

    public static class StyleNames
    {
        public const string Normal = "Normal";
        public const string Heading1 = "Heading1";
        public const string Heading2 = "Heading2";
    }

    public sealed class Font : DocumentObject
    {
        public Unit Size { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public bool Bold { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public bool Italic { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public Color Color { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    public class Shading : DocumentObject
    {
        public Color Color { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    public sealed class Borders : DocumentObject
    {
        public Border Bottom => throw new PlatformNotSupportedException();
        public Unit Distance { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    public sealed class Border : DocumentObject
    {
        public Unit Width { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    public struct Color
    {
        public Color(byte r, byte g, byte b) => throw new PlatformNotSupportedException();
        public static Color FromRgb(byte r, byte g, byte b) => throw new PlatformNotSupportedException();
        public static Color Parse(string color) => throw new PlatformNotSupportedException();
    }

    public struct Unit
    {
        public Unit(double value, UnitType type) => throw new PlatformNotSupportedException();
        public static Unit FromCentimeter(double value) => throw new PlatformNotSupportedException();
        public static Unit FromPoint(double value) => throw new PlatformNotSupportedException();
        /// <summary>
        /// In MigraDoc a string such as "2cm" is parsed into a Unit and a bare number is taken as
        /// points; here each conversion throws, so even a plain margin assignment fails.
        /// </summary>
        public static implicit operator Unit(string value) => throw new PlatformNotSupportedException();
        public static implicit operator Unit(int value) => throw new PlatformNotSupportedException();
        public static implicit operator Unit(float value) => throw new PlatformNotSupportedException();
        public static implicit operator Unit(double value) => throw new PlatformNotSupportedException();
        public static implicit operator double(Unit value) => throw new PlatformNotSupportedException();
        public static implicit operator float(Unit value) => throw new PlatformNotSupportedException();
    }

    public enum UnitType { Centimeter = 1 }

    /// <summary>
    /// Only Letter is declared, at MigraDoc's value 8; the library's PageFormat also lists the A
    /// and B sizes and others.
    /// </summary>
    public enum PageFormat { Letter = 8 }

    public enum Orientation { Portrait = 0, Landscape = 1 }

    public enum TabAlignment { Right = 2 }

    /// <summary>
    /// Only Bold and Italic are declared, at MigraDoc's flag values; the library also has the
    /// negating and underline flags.
    /// </summary>
    [Flags]
    public enum TextFormat { Bold = 0x000001, Italic = 0x000004 }
}

namespace MigraDoc.DocumentObjectModel.Fields
{
    public class PageField : DocumentObject { }

    public class NumPagesField : DocumentObject { }
}
