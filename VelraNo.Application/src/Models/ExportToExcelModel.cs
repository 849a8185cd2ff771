namespace VelraNo.Application.Models;

/// <summary>
/// An Excel export of rows already in memory: one row per item, one column per property of T.
/// </summary>
public class ExportToExcelModel<T> : ExportToExcelBaseModel
{
    public IEnumerable<T> Items { get; set; }
}
