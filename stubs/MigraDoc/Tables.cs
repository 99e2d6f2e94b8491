// Compile-only stand-in for PDFsharp-MigraDoc-GDI 1.50.5147, used where NuGet does not serve it;
// written from the app's callers. The app never runs on this platform.

using System;
using MigraDoc.DocumentObjectModel;

namespace MigraDoc.DocumentObjectModel.Tables
{
    /// <summary>
    /// All members throw PlatformNotSupportedException, unlike MigraDoc, where a table adds columns
    /// and rows and exposes their cells.
    /// </summary>
    public class Table : DocumentObject
    {
        public Column AddColumn(Unit width) => throw new PlatformNotSupportedException();
        public Row AddRow() => throw new PlatformNotSupportedException();
        public Rows Rows => throw new PlatformNotSupportedException();
        public ParagraphFormat Format => throw new PlatformNotSupportedException();
        public string Style { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public Shading Shading => throw new PlatformNotSupportedException();
        public Unit LeftPadding { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public Unit RightPadding { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public Unit TopPadding { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public Unit BottomPadding { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    public class Column : DocumentObject { }

    public class Rows : DocumentObjectCollection
    {
        public Row this[int index] => throw new PlatformNotSupportedException();
        public Unit LeftIndent { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    public class Row : DocumentObject
    {
        public Cells Cells => throw new PlatformNotSupportedException();
        public Borders Borders => throw new PlatformNotSupportedException();
        public Shading Shading => throw new PlatformNotSupportedException();
        public string Style { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public int KeepWith { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public Unit Height { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public RowHeightRule HeightRule { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public VerticalAlignment VerticalAlignment { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    public class Cells : DocumentObjectCollection
    {
        public Cell this[int index] => throw new PlatformNotSupportedException();
    }

    public class Cell : DocumentObject
    {
        public Paragraph AddParagraph() => throw new PlatformNotSupportedException();
        public Paragraph AddParagraph(string paragraphText) => throw new PlatformNotSupportedException();
        public int MergeRight { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    /// <summary>
    /// Only Exactly is declared, at MigraDoc's value 2; the library's RowHeightRule also has
    /// AtLeast and Auto.
    /// </summary>
    public enum RowHeightRule { Exactly = 2 }

    /// <summary>
    /// Only Center, at MigraDoc's value 1; the library also has Top and Bottom.
    /// </summary>
    public enum VerticalAlignment { Center = 1 }
}
