// Compile-only stand-in for PDFsharp-MigraDoc-GDI 1.50.5147, used where NuGet does not serve it;
// written from the app's callers. The app never runs on this platform.

using System;

namespace MigraDoc.DocumentObjectModel.Shapes
{
    public abstract class Shape : DocumentObject
    {
        public Unit Width { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public Unit Height { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    public class FillFormat : DocumentObject
    {
        public Color Color { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }
}

namespace MigraDoc.DocumentObjectModel.Shapes.Charts
{
    public class Chart : Shape
    {
        /// <summary>
        /// Throws, unlike MigraDoc, whose constructor builds an empty chart of the given type;
        /// every other member declared here throws as well.
        /// </summary>
        public Chart(ChartType type) => throw new PlatformNotSupportedException();
        public SeriesCollection SeriesCollection => throw new PlatformNotSupportedException();
        public XValues XValues => throw new PlatformNotSupportedException();
        public TextArea RightArea => throw new PlatformNotSupportedException();
        public TextArea BottomArea => throw new PlatformNotSupportedException();
        public DataLabel DataLabel => throw new PlatformNotSupportedException();
    }

    public class SeriesCollection : DocumentObjectCollection
    {
        public Series AddSeries() => throw new PlatformNotSupportedException();
    }

    public class Series : DocumentObject
    {
        public void Add(params double[] values) => throw new PlatformNotSupportedException();
        public SeriesElements Elements => throw new PlatformNotSupportedException();
    }

    public class SeriesElements : DocumentObjectCollection { }

    public class Point : DocumentObject
    {
        public FillFormat FillFormat => throw new PlatformNotSupportedException();
    }

    public class XValues : DocumentObjectCollection
    {
        public XSeries AddXSeries() => throw new PlatformNotSupportedException();
    }

    public class XSeries : DocumentObject
    {
        public void Add(params string[] values) => throw new PlatformNotSupportedException();
    }

    public class TextArea : DocumentObject
    {
        public Legend AddLegend() => throw new PlatformNotSupportedException();
    }

    public class Legend : DocumentObject { }

    public class DataLabel : DocumentObject
    {
        public DataLabelType Type { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
        public DataLabelPosition Position { get => throw new PlatformNotSupportedException(); set => throw new PlatformNotSupportedException(); }
    }

    /// <summary>
    /// Only PieExploded2D is declared, at MigraDoc's value 7; the library's ChartType also has
    /// line, column, bar, area and plain pie types.
    /// </summary>
    public enum ChartType { PieExploded2D = 7 }

    public enum DataLabelType { Percent = 1 }

    public enum DataLabelPosition { OutsideEnd = 3 }
}
