/*
 * Contract for printing a given number of copies using a named printer and a Formato string.
 */
namespace POSCelulares_WPF.Interfaces
{
    public interface IPrintable
    {
        string PrinterName { get; }
        string Formato { get; }

        void Print(short copies);
    }
}
