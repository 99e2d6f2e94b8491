/*
 * Lays out a PDF for one reabastecimiento. It starts with a shaded box holding the title, date and
 * description, then adds one table per article Tipo listing each detail's name, previous stock,
 * added quantity and, optionally, the purchase cost. Three boolean parameters registered in the
 * constructor are read back by name while the tables are built. They decide whether rows are
 * grouped by brand or by article name, whether names carry the barcode, and whether the cost
 * column exists. The file name and the info box use the Fecha that LoadReportData copies from the
 * reabastecimiento.
 */
using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Tables;
using POSCelulares_WPF.Models;
using System;
using System.Linq;
using Color = MigraDoc.DocumentObjectModel.Color;

namespace POSCelulares_WPF.Reports.Pdf
{
    public class ReportReabastecimientoPdf : BaseReportPdf<ReportDataReabastecimiento>
    {
        public ReportReabastecimientoPdf()
        {
            ReportData = new();

            // Field initializers run before the constructor body, so the name fields are already
            // set here. The same strings are the keys GetParameterValue looks up later, so
            // changing a field's value keeps registration and lookup in step.
            Parameters.Add(new()
            {
                Name = _parameterNameAgruparPorMarcas,
                UserDescription = "Activa esta opción si deseas agrupar por marcas, o desactívala para agrupar por nombre de artículo.",
                Value = true,
                DataType = "Boolean"
            });

            Parameters.Add(new()
            {
                Name = _parameterNameIncluirCosto,
                UserDescription = "Si activas esta opción se mostrará una columna con el costo del artículo.",
                Value = false,
                DataType = "Boolean"
            });

            Parameters.Add(new()
            {
                Name = _parameterNameMostrarBarcode,
                UserDescription = "Activa esta opción si quieres que se incluya el código de barras del artículo en su nombre.",
                Value = true,
                DataType = "Boolean"
            });
        }

        private readonly string _parameterNameAgruparPorMarcas = "Agrupar por marcas";
        private readonly string _parameterNameIncluirCosto = "Incluir costo (precio de compra)";
        private readonly string _parameterNameMostrarBarcode = "Mostrar código de barras en el nombre";

        public override ReportDataReabastecimiento ReportData { get; }

        public override string UserTitle => "REPORTE DE REABASTECIMIENTO";

        public override string UserDescription => "Muestra los artículos incluidos en un reabastecimiento " +
            "en específico.";

        public override string Category => CategoryInventario;

        public override void LoadReportData()
        {
            base.LoadReportData();

            // Reutilizo la propiedad fecha para que sea consistente con la interfaz...
            ReportData.Fecha = ReportData.Reabastecimiento.FechaHora;
        }

        /// <summary>
        /// The title is followed by the restock date as yyyyMMdd and its time as HHmmss, then the
        /// extension, so different restocks get different file names.
        /// </summary>
        public override string GetReportFileName() => $"{UserTitle} {ReportData.Fecha:yyyyMMdd HHmmss}.{FileExtension}";

        /// <summary>
        /// The selector output is the grouping key: the brand when "Agrupar por marcas" is on,
        /// otherwise the article name. orderFunc receives the other selector.
        /// </summary>
        private void CalculateFunctions(out Func<ReabastecimientoDetalle, string> selector,
            out Func<ReabastecimientoDetalle, string> orderFunc)
        {
            bool agrupar = GetParameterValue<bool>(_parameterNameAgruparPorMarcas);

            Func<ReabastecimientoDetalle, string> marcaSelector = (x) => x.Articulo.Marca;
            Func<ReabastecimientoDetalle, string> articuloSelector = (x) => x.Articulo.Nombre;

            selector = agrupar ? marcaSelector : articuloSelector;
            orderFunc = agrupar ? articuloSelector : marcaSelector;
        }

        protected override void AddContents(Section section)
        {
            AddReportInfo(section);

            // Distinct ignores case under the current culture and keeps the first spelling it
            // meets, so "Funda" and "FUNDA" give a single table. The types are then sorted
            // alphabetically.
            var tipos = ReportData.Reabastecimiento.Detalles
                .Select(x => x.Articulo.Tipo)
                .Distinct(StringComparer.CurrentCultureIgnoreCase)
                .OrderBy(x => x);

            // Tabla por tipo...
            foreach (var tipo in tipos)
            {
                AddTablaTipo(section, tipo);
            }

            AddSummary(section);
        }

        private void AddReportInfo(Section section)
        {
            // A table with one column and one row serves as a shaded box as wide as the section.
            Table table = section.AddTable();

            // Fondo del encabezado...
            var grayColor = new Color(243, 243, 243);
            table.Shading.Color = grayColor;

            // Eliminar margen izquierdo...
            table.Rows.LeftIndent = 0;

            // Padding del recuadro...
            table.LeftPadding = ReportHelper.Size.TableCellPadding;
            table.TopPadding = ReportHelper.Size.TableCellPadding;
            table.RightPadding = ReportHelper.Size.TableCellPadding;
            table.BottomPadding = ReportHelper.Size.TableCellPadding;

            table.AddColumn(ReportHelper.Size.GetWidth(section));
            table.AddRow();

            var lastCell = table.Rows[0].Cells[0];
            var paragraph = lastCell.AddParagraph();
            paragraph.Style = "Emphasis";
            paragraph.AddText(UserTitle);

            // The date is printed in long form and the time in short form, both in the current
            // culture.
            lastCell.AddParagraph()
                .AddFormattedText($"{ReportData.Fecha:D} a las {ReportData.Fecha:t}", TextFormat.Bold);

            var p = lastCell.AddParagraph();
            p.Format.SpaceBefore = Unit.FromCentimeter(0.5);
            p.AddText(ReportData.Reabastecimiento.Descripcion);
        }

        private void AddTablaTipo(Section section, string tipo)
        {
            // Both flags are read once per table. CreateDetailsTable reads the cost flag again,
            // and the two readings must agree so each data row fills exactly the columns the
            // header created.
            var mostrarBarcode = GetParameterValue<bool>(_parameterNameMostrarBarcode);
            var incluirCosto = GetParameterValue<bool>(_parameterNameIncluirCosto);

            section.AddParagraph(tipo.ToUpper(), "Heading2").Format.KeepWithNext = true;

            var table = ReportHelper.CreateStandardTable(section, "CellSmall");
            var headerRow = CreateDetailsTable(table);

            CalculateFunctions(out var selector, out var orderFunc);

            // Tipo is compared ordinally and ignoring case, so every spelling of this type joins
            // its table. Sorting by the group key before GroupBy matters because GroupBy emits
            // groups in order of first appearance, so sorted input yields groups in key order.
            var rows = ReportData.Reabastecimiento.Detalles
                .Where(x => x.Articulo.Tipo.Equals(tipo, StringComparison.OrdinalIgnoreCase))
                .OrderBy(selector);

            foreach (var detalleGroup in rows.GroupBy(selector))
            {
                var groupRow = table.AddRow();
                groupRow.VerticalAlignment = VerticalAlignment.Center;

                // With the cost column the row has 4 cells and MergeRight is 3; without it there
                // are 3 cells and MergeRight is 2. Either way the group name spans the full row.
                groupRow.Cells[0].AddParagraph(detalleGroup.Key)
                    .Style = "ColumnHeader";

                // MergeRight counts the extra cells to the right; the last cell index is Count - 1.
                groupRow.Cells[0].MergeRight = groupRow.Cells.Count - 1;

                // Within a group, details sort by the same text that is printed, so when barcodes
                // are shown the name with the barcode decides the order.
                foreach (var detalle in detalleGroup.OrderBy(x => mostrarBarcode ? x.Articulo.NombreCompletoConBarcode : 
                    x.Articulo.NombreCompleto))
                {
                    var row = table.AddRow();
                    row.VerticalAlignment = VerticalAlignment.Center;

                    int columnIndex = 0;
                    row.Cells[columnIndex++].AddParagraph(mostrarBarcode ? detalle.Articulo.NombreCompletoConBarcode : 
                        detalle.Articulo.NombreCompleto);
                    row.Cells[columnIndex++].AddParagraph(detalle.ExistenciasActuales ?? "");
                    // The custom format always prints a sign: 5 prints +5 and -2 prints -2. Zero
                    // prints +0 because the first section also covers zero.
                    row.Cells[columnIndex++].AddParagraph($"{detalle.AddingQty:+0;-0}");

                    if (incluirCosto)
                    {
                        row.Cells[columnIndex++].AddParagraph($"{detalle.Articulo.PrecioCompra:C}");
                    }
                }

                if (table.Rows.Count > 1)
                {
                    // Que al menos la primera fila de datos aparezca en la misma página...
                    groupRow.KeepWith = 1;
                }
            }

            // Con línea al final...
            table.Rows[table.Rows.Count - 1].Borders.Bottom.Width = 2;

            ReportHelper.AlternateRowShading(table);

            if (table.Rows.Count > 1)
            {
                // Que al menos el encabezado aparezca en la misma página que la primera fila de datos...
                headerRow.KeepWith = 1;
            }
        }

        /// <summary>
        /// Columns must be added before AddRow, since a MigraDoc row gets one cell per column that
        /// exists at that point. Widths are fractions of the section width that add up to 1:
        /// 0.65+0.1+0.1+0.15 with cost, 0.76+0.12+0.12 without.
        /// </summary>
        private Row CreateDetailsTable(Table table)
        {
            bool incluirCosto = GetParameterValue<bool>(_parameterNameIncluirCosto);

            Unit tableWidth = ReportHelper.Size.GetWidth(table.Section);

            if (incluirCosto)
            {
                table.AddColumn(tableWidth * 0.65);
                table.AddColumn(tableWidth * 0.1);
                table.AddColumn(tableWidth * 0.1);
                table.AddColumn(tableWidth * 0.15);
            }
            else
            {
                table.AddColumn(tableWidth * 0.76);
                table.AddColumn(tableWidth * 0.12);
                table.AddColumn(tableWidth * 0.12);
            }

            // The header row is returned so AddTablaTipo can tie it to the first data row through
            // KeepWith.
            var headerRow = table.AddRow();
            headerRow.Borders.Bottom.Width = 1;

            int columnIndex = 0;
            ReportHelper.WriteColumnHeader(headerRow.Cells[columnIndex++], "Artículo");
            ReportHelper.WriteColumnHeader(headerRow.Cells[columnIndex++], "Previas");
            ReportHelper.WriteColumnHeader(headerRow.Cells[columnIndex++], "Agregadas");

            if (incluirCosto)
            {
                ReportHelper.WriteColumnHeader(headerRow.Cells[columnIndex++], "Costo unitario");
            }

            return headerRow;
        }

        private void AddSummary(Section section)
        {
        }
    }
}
