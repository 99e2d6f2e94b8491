using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Tables;
using POSCelulares_WPF.Extensions;
using POSCelulares_WPF.Models;
using System;
using System.Linq;

namespace POSCelulares_WPF.Reports.Pdf
{
    /// <summary>
    /// Stock catalogue: one table per article type, with rows grouped by brand or by name depending
    /// on a parameter.
    /// </summary>
    public class ReportInventarioPdf : BaseReportPdf<ReportDataInventario>
    {
        /// <summary>
        /// The parameter names act as keys for GetParameterValue and must match the names
        /// registered in the constructor exactly.
        /// </summary>
        private readonly string _parameterNameAgruparPorMarcas = "Agrupar por marcas";
        private readonly string _parameterNameIncluirCosto = "Incluir costo (precio de compra)";
        private readonly string _parameterNameMostrarBarcode = "Mostrar código de barras en el nombre";

        public ReportInventarioPdf() : base()
        {
            ReportData = new ReportDataInventario();

            Parameters.Add(new ReportDataParameter
            {
                Name = _parameterNameAgruparPorMarcas,
                UserDescription = "Activa esta opción si deseas agrupar por marcas, o desactívala para agrupar por nombre de artículo.",
                Value = true,
                DataType = "Boolean",
            });

            Parameters.Add(new ReportDataParameter
            {
                Name = _parameterNameIncluirCosto,
                UserDescription = "Si activas esta opción se mostrará una columna con el costo del artículo.",
                Value = false,
                DataType = "Boolean",
            });

            Parameters.Add(new ReportDataParameter
            {
                Name = _parameterNameMostrarBarcode,
                UserDescription = "Activa esta opción si quieres que se incluya el código de barras del artículo en su nombre.",
                Value = false,
                DataType = "Boolean",
            });
        }

        public override ReportDataInventario ReportData { get; }
        public override string UserTitle => "REPORTE DE CATÁLOGO DE INVENTARIO";
        public override string UserDescription => "Catálogo con todos los artículos que hay en el inventario. Incluye precio unitario y costo (opcional).";
        public override string Category => BaseReport.CategoryInventario;

        public override void LoadReportData()
        {
            base.LoadReportData();

            // Actualizar los datos del reporte con los valores de los parámetros requeridos.
            ReportData.Fecha = DateTime.Now.Date;
            // This assignment sets the property to its own value and changes nothing; the caller
            // fills Inventario before loading.
            ReportData.Inventario = ReportData.Inventario;
        }

        private void CalculateFunctions(out Func<Articulo, string> selector, out Func<Articulo, string> orderFunc)
        {
            bool agruparPorMarcas = GetParameterValue<bool>(_parameterNameAgruparPorMarcas);
            Func<Articulo, string> funcMarca = x => x.Marca;
            Func<Articulo, string> funcNombre = x => x.Nombre;
            selector = agruparPorMarcas ? funcMarca : funcNombre;
            // The order key is the opposite of the grouping key; AddTablaTipo sorts by selector,
            // so orderFunc is not used there.
            orderFunc = agruparPorMarcas ? funcNombre : funcMarca;
        }

        protected override void AddContents(Section section)
        {
            AddReportInfo(section);

            // Separar la lista de artículos por tipo de artículo y luego agruparla por marca (opcional).
            var tipos = ReportData.Inventario.Select(x => x.Tipo).Distinct(StringComparer.CurrentCultureIgnoreCase).OrderBy(x => x);
            foreach (var tipo in tipos)
            {
                AddTablaTipo(section, tipo);
            }

            AddSummary(section);
        }

        private void AddReportInfo(Section section)
        {
            // Tabla para contener los datos del reporte (título, fecha).
            var reportInfoTable = section.AddTable();
            reportInfoTable.Shading.Color = new Color(243, 243, 243);
            reportInfoTable.Rows.LeftIndent = 0;
            reportInfoTable.LeftPadding = ReportHelper.Size.TableCellPadding;
            reportInfoTable.TopPadding = ReportHelper.Size.TableCellPadding;
            reportInfoTable.RightPadding = ReportHelper.Size.TableCellPadding;
            reportInfoTable.BottomPadding = ReportHelper.Size.TableCellPadding;
            reportInfoTable.AddColumn(ReportHelper.Size.GetWidth(section));
            var reportInfoRow = reportInfoTable.AddRow();
            var reportInfoCell = reportInfoRow.Cells[0];

            // Título.
            var titleParagraph = reportInfoCell.AddParagraph();
            titleParagraph.Style = "Emphasis";
            titleParagraph.AddText(UserTitle);

            // Fecha a la que corresponden los datos del reporte.
            reportInfoCell.AddParagraph().AddFormattedText(ReportData.Fecha.ToLongDateString(), TextFormat.Bold);
        }

        private void AddTablaTipo(Section section, string tipo)
        {
            // KeepWithNext keeps the type heading on the same page as its table.
            var tSection = section.AddParagraph(tipo.ToUpper(), "Heading2");
            tSection.Format.KeepWithNext = true;

            // Cabecera de la tabla.
            var incluirCosto = GetParameterValue<bool>(_parameterNameIncluirCosto);
            var mostrarBarcode = GetParameterValue<bool>(_parameterNameMostrarBarcode);
            Row AddColumnsAndHeaders(Table table)
            {
                var delimitador = ReportHelper.Size.GetWidth(table.Section);

                if (incluirCosto)
                {
                    // The widths add up to 100% in both layouts: 0.72+0.14+0.14 and 0.85+0.15.
                    table.AddColumn(delimitador * 0.72);
                    table.AddColumn(delimitador * 0.14);
                    table.AddColumn(delimitador * 0.14);
                }
                else
                {
                    table.AddColumn(delimitador * 0.85);
                    table.AddColumn(delimitador * 0.15);
                }

                // Encabezados.
                var headerRow = table.AddRow();
                headerRow.Borders.Bottom.Width = 1;
                var i = 0;
                // The counter puts the optional cost header last, in the same order the data cells
                // use.
                ReportHelper.WriteColumnHeader(headerRow.Cells[i++], "Artículo");
                ReportHelper.WriteColumnHeader(headerRow.Cells[i++], "Precio unitario");
                if (incluirCosto)
                {
                    ReportHelper.WriteColumnHeader(headerRow.Cells[i++], "Costo unitario");
                }

                return headerRow;
            }

            var table = ReportHelper.CreateStandardTable(section, "CellSmall");
            Row headerRow = AddColumnsAndHeaders(table);

            // Agrupar los artículos por marca (opcional) y ordenarlos por nombre.
            CalculateFunctions(out Func<Articulo, string> selector, out Func<Articulo, string> orderFunc);
            var agrupados =
                ReportData.Inventario
                .Where(x => x.Tipo.Equals(tipo, StringComparison.OrdinalIgnoreCase))
                .OrderBy(selector)
                .GroupBy(selector);
            foreach (var group in agrupados)
            {
                // Un renglón encabezando el nombre del grupo de artículos (una marca, por lo general).
                var grupoRow = table.AddRow();
                grupoRow.VerticalAlignment = VerticalAlignment.Center;
                grupoRow.Cells[0].AddParagraph(group.Key).Style = "ColumnHeader";
                // MergeRight counts the cells to the right, so the last one is Cells.Count - 1.
                grupoRow.Cells[0].MergeRight = grupoRow.Cells.Count - 1;

                // Los detalles: Artículos dentro de ese grupo (suelen ser todos de una misma marca).
                foreach (var articulo in group.OrderBy(x => mostrarBarcode ? x.NombreCompletoConBarcode : x.NombreCompleto))
                {
                    var articuloRow = table.AddRow();
                    articuloRow.VerticalAlignment = VerticalAlignment.Center;

                    var i = 0;
                    articuloRow.Cells[i++].AddParagraph(mostrarBarcode ? articulo.NombreCompletoConBarcode : articulo.NombreCompleto);
                    articuloRow.Cells[i++].AddParagraph($"{articulo.Precio:C}");

                    if (incluirCosto)
                    {
                        articuloRow.Cells[i++].AddParagraph($"{articulo.PrecioCompra:C}");
                    }
                }

                // Mantener todas las filas del grupo junto (no permitir que se corten en medio).
                if (table.Rows.Count > 1)
                {
                    grupoRow.KeepWith = 1;
                }
            }

            // Poner borde inferior a la tabla por estética.
            table.Rows[table.Rows.Count - 1].Borders.Bottom.Width = 2;

            // Hacer que todas las filas segundas de cada par de filas tengan un borde inferior de todo el ancho de la tabla.
            ReportHelper.AlternateRowShading(table);

            // Mantener el encabezado de la tabla junto a la primera fila de datos (evitar que se corten).
            if (table.Rows.Count > 1)
            {
                headerRow.KeepWith = 1;
            }
        }

        private void AddSummary(Section section)
        {
            // Intencionalmente se deja vacío ya que no hay información que mostrar.
        }
    }
}
