using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using POSCelulares_WPF.Extensions;
using POSCelulares_WPF.Interfaces;

namespace POSCelulares_WPF.Reports;

public abstract class BaseReport
{
    /// <summary>
    /// Category names used to group reports for display; reports with the same string are grouped
    /// together.
    /// </summary>
    public static string CategoryCorteDeCaja = "Corte de Caja";
    public static string CategoryBitacora = "Bitácora";
    public static string CategoryInventario = "Inventario";
    public static string CategoryOtros = "Otros";

    /// <summary>
    /// Nombre del reporte para ser mostrado al usuario
    /// </summary>
    public abstract string UserTitle { get; }

    /// <summary>
    /// Descripción del reporte para ser mostrado al usuario
    /// </summary>
    public abstract string UserDescription { get; }

    /// <summary>
    /// Extensión del archivo
    /// </summary>
    public abstract string FileExtension { get; }

    /// <summary>
    /// Indica si el reporte es un reporte reciente en AppVersion
    /// </summary>
    public virtual bool IsBrandNew => false;

    /// <summary>
    /// Categoría del reporte para poder agrupar los reportes
    /// </summary>
    public abstract string Category { get; }

    public List<ReportDataParameter> Parameters { get; set; } = new();

    /// <summary>
    /// Inicializa los datos necesarios para el reporte
    /// </summary>
    public abstract void LoadReportData();

    /// <summary>
    /// Looks up a parameter by exact, case-sensitive name; returns null when the name is absent.
    /// </summary>
    public ReportDataParameter GetParameter(string paramName)
    {
        var param = Parameters.Find(x => x.Name.Equals(paramName, StringComparison.Ordinal));

        return param;
    }

    /// <summary>
    /// Exportar reporte
    /// </summary>
    /// <param name="path">Ruta del archivo a crear</param>
    public abstract Task Export(string path);

    /// <summary>
    /// Devuelve un nombre de archivo apropiado
    /// </summary>
    /// <returns></returns>
    public abstract string GetReportFileName();

    /// <summary>
    /// Returns default(T) only for reference or nullable T when the parameter is missing; for a
    /// value type T, a missing parameter or a stored value of another type throws.
    /// </summary>
    public T GetParameterValue<T>(string paramName)
    {
        return (T)GetParameter(paramName)?.Value;
    }

    /// <summary>
    /// Both dates default to today, so a new report covers a single day until the user changes
    /// them.
    /// </summary>
    protected void AddDateIntervalParameters(DateTime? fechaInicial = null, DateTime? fechaFinal = null)
    {
        // The names "Fecha inicial" and "Fecha final" are the keys used by GetParameter, so
        // renaming them breaks lookups.
        Parameters.Add(new ReportDataParameter
        {
            Name = "Fecha inicial",
            UserDescription = "Elige la fecha inicial.",
            Value = fechaInicial ?? DateTime.Today,
            DataType = ReportDataParameter.DateTimeDataType
        });

        Parameters.Add(new ReportDataParameter
        {
            Name = "Fecha final",
            UserDescription = "Elige la fecha final.",
            Value = fechaFinal ?? DateTime.Today,
            DataType = ReportDataParameter.DateTimeDataType
        });
    }
}

public abstract class BaseReport<TReportData> : BaseReport where TReportData : IReportData
{
    public abstract TReportData ReportData { get; }

    /// <inheritdoc />
    public override string GetReportFileName()
    {
        // Builds a file name such as "Ventas 20240105.pdf", or "Ventas 20240101-20240131.pdf" when
        // the data covers an interval.
        var _fileName = $"{UserTitle} {ReportData.Fecha:yyyyMMdd}";
        if (ReportData.IsInterval())
            _fileName += $"-{ReportData.FechaFinal:yyyyMMdd}";

        _fileName += $".{FileExtension}";
        return _fileName;
    }

    /// <inheritdoc />
    public override void LoadReportData()
    {
        // Stamps the shop name on the data; subclasses that override this should call it as well.
        var reportData = ReportData;
        reportData.NombreTaller = App.Current.TallerInfo.Nombre;
    }
}
