namespace VelraNo.Application.Models;

/// <summary>
/// The sheet name and the title row of an Excel export.
/// </summary>
public class ExportToExcelBaseModel
{
    public string SheetName { get; set; }
    public string Title { get; set; }
}
