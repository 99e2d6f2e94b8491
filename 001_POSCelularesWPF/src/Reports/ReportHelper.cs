using ClosedXML.Excel;
using Microsoft.Win32;
using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Tables;
using POSCelulares_WPF.ContentDialogs;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using POSCelulares_WPF.Models.Enums;
using System.Collections.Generic;
using System.Threading.Tasks;
using static MigraDoc.DocumentObjectModel.StyleNames;

namespace POSCelulares_WPF.Reports
{
    /// <summary>
    /// Helper methods for all reports.
    /// </summary>
    public static class ReportHelper
    {
        /// <summary>
        /// Exports a report to a disk PDF file.
        /// </summary>
        /// <param name="report">The report to export.</param>
        /// <returns>The file path of the generated report.</returns>
        public static async Task<string> ExportReportToPdfFile(BaseReport report)
        {
            var saveFileDialog = new SaveFileDialog()
            {
                Title = "Elegir ubicación del archivo",
                FileName = report.GetReportFileName(),
                DefaultExt = ".pdf",
                Filter = "Archivo PDF (*.pdf)|*.pdf",
                AddExtension = true
            };

            bool? result = saveFileDialog.ShowDialog();

            // A null result means the dialog was closed without a choice, so it is treated like
            // Cancel and nothing is exported.
            if (!result.GetValueOrDefault())
            {
                // Callers get null instead of a path when the user cancels; no file is written in
                // that case.
                return null;
            }

            string reportPath = saveFileDialog.FileName;

            // The file is written only after the user picked a path, so a cancelled dialog never
            // creates a file.
            await report.Export(reportPath);

            return reportPath;
        }

        /// <summary>
        /// Exports a report to a disk Excel file.
        /// </summary>
        /// <param name="report">The report to export.</param>
        /// <returns>The file path of the generated report.</returns>
        public static async Task<string> ExportReportToExcelFile(BaseReport report)
        {
            var saveFileDialog = new SaveFileDialog()
            {
                Title = "Elegir ubicación del archivo",
                FileName = report.GetReportFileName(),
                DefaultExt = ".xlsx",
                Filter = "Archivo Excel (*.xlsx)|*.xlsx",
                AddExtension = true
            };

            bool? result = saveFileDialog.ShowDialog();

            // A null result means the dialog was closed without a choice, so it is treated like
            // Cancel and nothing is exported.
            if (!result.GetValueOrDefault())
            {
                // Callers get null instead of a path when the user cancels; no file is written in
                // that case.
                return null;
            }

            string reportPath = saveFileDialog.FileName;

            await report.Export(reportPath);

            return reportPath;
        }

        /// <summary>
        /// Tells the user how sending a report went. With no configured address, the Reportes tab
        /// of Configuración is opened so the user can add one.
        /// </summary>
        public static async Task ShowMailResultAsync(MailResult result, MainWindow mainWindow)
        {
            var dialog = new MessageDialog();
            switch (result)
            {
                case MailResult.OK:
                    await dialog.ShowSuccess("Reporte enviado", "Si no ve el mensaje, por favor revise su bandeja de correo no deseado.");
                    break;
                case MailResult.EmptyAddress:
                    await dialog.ShowError("Error", "No hay ninguna dirección de correo electrónico configurada para recibir reportes.");
                    mainWindow.Configuracion.ShowTabReportes();
                    break;
                case MailResult.WrongAddress:
                    await dialog.ShowError("No se pudo enviar", "Comprueba que las direcciones email configuradas sean correctas.");
                    break;
            }
        }

        /// <summary>
        /// Exports a report to a temporary file and sends it to an email address.
        /// </summary>
        /// <param name="report">The report to send.</param>
        /// <param name="addresses">The email address to which to send the report.</param>
        /// <returns>A <see cref="MailResult"/> result.</returns>
        public static async Task<MailResult> SendReportToEmailAsync(BaseReport report, string addresses)
        {
            Correo mail = new Correo();
            // The file name is appended straight onto the temp folder path, which already ends
            // with a separator. The same name every time means a later send overwrites the earlier
            // temp file.
            string reportPath = System.IO.Path.GetTempPath() + report.GetReportFileName();

            // The export runs outside the try block, so exceptions from rendering or saving reach
            // the caller instead of being mapped to a MailResult.
            await report.Export(reportPath);

            try
            {
                string[] emailAddresses = addresses.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);

                foreach (string address in emailAddresses)
                {
                    mail.AddRecipient(address);
                }

                mail.Subject = report.UserTitle;

                await mail.EnviarAsync("Enviado desde PriveNia",
                                       new List<string> { reportPath });

                // Only an ArgumentException or a FormatException becomes a result value; any other
                // failure while adding recipients or sending reaches the caller.
                return MailResult.OK;
            }
            catch (System.ArgumentException)
            {
                return MailResult.EmptyAddress;
            }
            catch (System.FormatException)
            {
                return MailResult.WrongAddress;
            }
        }

        /// <summary>
        /// Sets the shading background color on alternating table rows.
        /// </summary>
        /// <param name="table">The table to alternate.</param>
        public static void AlternateRowShading(Table table)
        {
            // The default shade is a light grey (216, 216, 216 of 255).
            AlternateRowShading(table, Color.FromRgb(216, 216, 216));
        }

        /// <summary>
        /// Sets the shading background color on alternating table rows.
        /// </summary>
        /// <param name="table">The table to alternate.</param>
        /// <param name="shadeColor">The color to apply on alternating rows.</param>
        public static void AlternateRowShading(Table table, Color shadeColor)
        {
            // Start at second row since first is for header.
            for (int i = 1; i < table.Rows.Count; i++)
            {
                // Row 0 is the header, so shading falls on rows 2, 4, 6 and so on; the first data
                // row stays unshaded. A table with only a header row is left unchanged.
                if (i % 2 == 0)
                {
                    table.Rows[i].Shading.Color = shadeColor;
                }
            }
        }

        /// <summary>
        /// Creates a table with default padding, and (optional) style.
        /// </summary>
        /// <param name="section">A <see cref="Section"/> in which the table will be added.</param>
        /// <param name="styleName">The name of the style to apply to the table. Leave blank for default style.</param>
        /// <returns>A <see cref="Table"/> instance.</returns>
        public static Table CreateStandardTable(Section section, string styleName = null)
        {
            Table table = section.AddTable();
            // Horizontal cell padding is zero and the left and right indents supply that space
            // instead, so the text inset matches the ColumnHeader and Heading2 styles, which use
            // the same indent.
            table.LeftPadding = 0;
            table.TopPadding = Size.TableCellPadding;
            table.RightPadding = 0;
            table.BottomPadding = Size.TableCellPadding;

            table.Format.LeftIndent = Size.TableCellPadding;
            table.Format.RightIndent = Size.TableCellPadding;

            if (!string.IsNullOrEmpty(styleName))
            {
                table.Style = styleName;
            }

            return table;
        }

        /// <summary>
        /// Writes a centered and bold header in a cell.
        /// </summary>
        /// <param name="cell">The cell to format for column header.</param>
        /// <param name="header">The text to assign to the column header.</param>
        public static void WriteColumnHeader(Cell cell, string header)
        {
            cell.AddParagraph(header).Style = CustomStyles.ColumnHeader;
        }

        /// <summary>
        /// Contains reference sizes for use in reports.
        /// </summary>
        public static class Size
        {
            /// <summary>
            /// Gets the width of the printable area given the specified section's page setup.
            /// </summary>
            /// <param name="section">A <see cref="Section"/> from which to extract the width.</param>
            /// <returns>An <see cref="Unit"/> instance.</returns>
            public static Unit GetWidth(Section section)
            {
                // GetPageSize always returns the portrait dimensions, so the page orientation has
                // to be taken into account by hand.
                PageSetup.GetPageSize(section.PageSetup.PageFormat, out var pageWidth, out var pageHeight);

                if (section.PageSetup.Orientation == Orientation.Portrait)
                {
                    return pageWidth - section.PageSetup.LeftMargin - section.PageSetup.RightMargin;
                }
                else
                {
                    // In landscape the long side is the width, so the page height is read into
                    // pageWidth. For Letter with 1.25 cm side margins, the usable width is about
                    // 27.94 - 2.5 = 25.44 cm instead of about 19.09 cm.
                    PageSetup.GetPageSize(section.PageSetup.PageFormat, out _, out pageWidth);
                    return pageWidth - section.PageSetup.LeftMargin - section.PageSetup.RightMargin;
                }
            }

            /// <summary>
            /// Gets the height of the printable area given the specified section's page setup.
            /// </summary>
            /// <param name="section">A <see cref="Section"/> from which to extract the height.</param>
            /// <returns>An <see cref="Unit"/> instance.</returns>
            public static Unit GetHeight(Section section)
            {
                PageSetup.GetPageSize(section.PageSetup.PageFormat, out var pageWidth, out var pageHeight);

                // GetPageSize returns the portrait dimensions; in landscape the short side is the height.
                var height = section.PageSetup.Orientation == Orientation.Portrait ? pageHeight : pageWidth;
                return height - section.PageSetup.TopMargin - section.PageSetup.BottomMargin;
            }

            /// <summary>
            /// Contains the page margins used in this project.
            /// This page has two margins: inbound (<see cref="PageSetup.LeftMargin"/> and <see cref="PageSetup.RightMargin"/>) of 1.25 centimeters;
            /// and outbound (<see cref="PageSetup.TopMargin"/> and <see cref="PageSetup.BottomMargin"/>) of 2 centimeters.
            /// </summary>
            public static readonly Unit TopBottomPageMargin = (Unit)"2 cm";
            /// <summary>
            /// Side margins are narrower than the top and bottom ones, which leaves more width for
            /// wide tables.
            /// </summary>
            public static readonly Unit LeftRightPageMargin = (Unit)"1.25 cm";

            /// <summary>
            /// This is the distance from the page edge to the header and footer. It is smaller than
            /// the top and bottom margins, so headers and footers sit inside the margin area, clear
            /// of the body.
            /// </summary>
            public static readonly Unit HeaderFooterMargin = (Unit)"0.7 cm";
            public static readonly Unit TableCellPadding = (Unit)"0.18 cm";
        }

        /// <summary>
        /// Contains custom style constant values used for this project.
        /// </summary>
        public static class CustomStyles
        {
            /// <summary>
            /// Represents the style name for a very-visible bold title.
            /// </summary>
            public const string Emphasis = "Emphasis";

            /// <summary>
            /// Represents the style name for a column header bold text.
            /// </summary>
            public const string ColumnHeader = "ColumnHeader";

            /// <summary>
            /// Represents the style name for a text cell of small size.
            /// </summary>
            public const string CellSmall = "CellSmall";

            /// <summary>
            /// Represents the style name for comments and more information.
            /// </summary>
            public const string ItalicLight = "ItalicLight";

            /// <summary>
            /// Defines styles for the specified document.
            /// </summary>
            /// <param name="doc">A <see cref="Document"/> for which to create the styles.</param>
            public static void DefineStyles(Document doc)
            {
                // AddStyle registers a new name on this document, so this method should run once
                // per Document. Heading1 and Heading2 are built-in styles and are changed in place
                // rather than added.
                Style emphasisStyle = doc.Styles.AddStyle(Emphasis, Normal);
                emphasisStyle.ParagraphFormat.Font.Size = Unit.FromPoint(14);
                emphasisStyle.ParagraphFormat.Font.Bold = true;

                Style heading1Style = doc.Styles[Heading1];
                heading1Style.BaseStyle = Normal;
                heading1Style.Font.Size = Unit.FromPoint(24);
                heading1Style.ParagraphFormat.SpaceBefore = Unit.FromPoint(20);

                Style heading2Style = doc.Styles[Heading2];
                heading2Style.BaseStyle = Normal;
                // White bold text on black shading gives the section headings a dark band.
                // Borders.Distance pads the shading around the text.
                heading2Style.ParagraphFormat.Shading.Color = Color.FromRgb(0, 0, 0);
                heading2Style.ParagraphFormat.Font.Color = Color.FromRgb(255, 255, 255);
                heading2Style.ParagraphFormat.Font.Bold = true;
                heading2Style.ParagraphFormat.SpaceBefore = Unit.FromPoint(10);
                heading2Style.ParagraphFormat.LeftIndent = ReportHelper.Size.TableCellPadding;
                heading2Style.ParagraphFormat.RightIndent = ReportHelper.Size.TableCellPadding;
                heading2Style.ParagraphFormat.Borders.Distance = ReportHelper.Size.TableCellPadding;

                Style columnHeaderStyle = doc.Styles.AddStyle(ColumnHeader, Normal);
                columnHeaderStyle.ParagraphFormat.Font.Bold = true;
                columnHeaderStyle.ParagraphFormat.LeftIndent = ReportHelper.Size.TableCellPadding;
                columnHeaderStyle.ParagraphFormat.RightIndent = ReportHelper.Size.TableCellPadding;

                Style cellSmallStyle = doc.Styles.AddStyle(CellSmall, Normal);
                cellSmallStyle.ParagraphFormat.Font.Size = Unit.FromPoint(7);

                Style italicLightStyle = doc.Styles.AddStyle(ItalicLight, Normal);
                italicLightStyle.Font.Italic = true;
                // Colour.Parse reads this as a hex RGB value.
                italicLightStyle.Font.Color = Color.Parse("#548AAD");
            }
        }
    }
}
