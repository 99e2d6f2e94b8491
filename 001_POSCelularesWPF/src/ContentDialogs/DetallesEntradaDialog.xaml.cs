/*
 * Shows the details of one entry, exposing to its bindings whether the entry is a sale and whether
 * its note is non-blank.
 */
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;

namespace POSCelulares_WPF.ContentDialogs;

public partial class DetallesEntradaDialog : AppContentDialog
{
    public Entrada Entrada { get; set; }
    public bool IsVenta => this.Entrada.IsVenta;
    public bool HasNota => !Misc.NullOrWhitespace(this.Entrada.Nota, false);
    
    public DetallesEntradaDialog(Entrada entrada)
    {
        this.Entrada = entrada;
        InitializeComponent();
    }
}
