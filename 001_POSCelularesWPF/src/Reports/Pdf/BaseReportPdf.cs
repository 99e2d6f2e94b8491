/*
 * Builds a MigraDoc document and renders it to a PDF file at a given path. Export calls
 * CreateReport, which defines the shared styles and adds one main section. CreateMainSection sets
 * up the letter page first, then adds the header, the footer and the subclass's AddContents, in
 * that order. Only rendering and saving run inside Task.Run.
 */
using MigraDoc.DocumentObjectModel;
using MigraDoc.Rendering;
using POSCelulares_WPF.Interfaces;
using System;
using System.Threading.Tasks;
using static POSCelulares_WPF.Reports.ReportHelper;

namespace POSCelulares_WPF.Reports.Pdf
{
    /// <summary>
    /// Contains utility methods to create reports in PDF format out of a <see cref="IReportData"/>.
    /// </summary>
    /// <typeparam name="TReportData">The origin report data.</typeparam>
    public abstract class BaseReportPdf<TReportData> : BaseReport<TReportData>
        where TReportData : IReportData
    {
        public override string FileExtension => "pdf";

        /// <summary>
        /// The document is built on the calling thread, and only the render and save steps are
        /// awaited on a pool thread.
        /// </summary>
        public override async Task Export(string path)
        {
            var report = CreateReport();

            var pdfRenderer = new PdfDocumentRenderer { Document = report };

            await Task.Run(() =>
            {
                // RenderDocument has to run before Save, because Save writes the rendered
                // PdfDocument.
                pdfRenderer.RenderDocument();
                pdfRenderer.PdfDocument.Save(path);
            });
        }

        protected virtual Document CreateReport()
        {
            var doc = new Document();

            CustomStyles.DefineStyles(doc);

            doc.Add(CreateMainSection());

            return doc;
        }

        protected virtual Section CreateMainSection()
        {
            var section = new Section();

            // Page setup goes first because the header and footer tab stops use Size.GetWidth,
            // which reads the section's format, orientation and margins.
            SetUpLetterPage(section);

            AddHeader(section);
            AddFooter(section);
            AddContents(section);

            return section;
        }

        protected abstract void AddContents(Section section);

        protected virtual void SetUpLetterPage(Section section)
        {
            section.PageSetup.PageFormat = PageFormat.Letter;
            section.PageSetup.LeftMargin = Size.LeftRightPageMargin;
            section.PageSetup.TopMargin = Size.TopBottomPageMargin;
            section.PageSetup.RightMargin = Size.LeftRightPageMargin;
            section.PageSetup.BottomMargin = Size.TopBottomPageMargin;
            section.PageSetup.HeaderDistance = Size.HeaderFooterMargin;
            section.PageSetup.FooterDistance = Size.HeaderFooterMargin;
        }

        protected virtual void AddHeader(Section section)
        {
            Paragraph paragraph = section.Headers.Primary.AddParagraph();
            // A right tab stop at the full printable width pushes the text after AddTab to the
            // right margin, so the title sits on the left and the timestamp on the right.
            paragraph.Format.AddTabStop(Size.GetWidth(section), TabAlignment.Right);

            paragraph.AddText(UserTitle);
            paragraph.AddTab();
            paragraph.AddText(string.Format("Generado el {0:d} a las {1:t}", DateTime.Today, DateTime.Now));
        }

        protected virtual void AddFooter(Section section)
        {
            Paragraph paragraph = section.Footers.Primary.AddParagraph();
            paragraph.Format.AddTabStop(Size.GetWidth(section), TabAlignment.Right);

            paragraph.AddText(ReportData.NombreTaller);
            paragraph.AddTab();
            paragraph.AddText("Página ");
            // The renderer fills in the page and page-count fields, so the footer reads, for
            // example, "Página 2 de 5".
            paragraph.AddPageField();
            paragraph.AddText(" de ");
            paragraph.AddNumPagesField();
        }
    }
}
