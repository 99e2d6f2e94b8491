/*
 * Base for reports that export an xlsx workbook. Each subclass builds the workbook in
 * CreateReport. Export then sizes every column of every sheet and saves the file to the given path
 * on a worker thread, disposing the workbook afterwards.
 */
using ClosedXML.Excel;
using POSCelulares_WPF.Interfaces;
using System.Threading.Tasks;

namespace POSCelulares_WPF.Reports.Excel
{
    public abstract class BaseReportExcel<TReportData> : BaseReport<TReportData> where TReportData : IReportData
    {
        protected abstract Task<XLWorkbook> CreateReport();

        public override string FileExtension => "xlsx";

        public override async Task Export(string path)
        {
            using var workbook = await CreateReport();

            await Task.Run(() =>
            {
                AdjustToContents(workbook);
                workbook.SaveAs(path);
            });
        }

        protected virtual void AdjustToContents(XLWorkbook workbook)
        {
            foreach (var worksheet in workbook.Worksheets)
            {
                worksheet.Columns().AdjustToContents();
            }
        }
    }
}
