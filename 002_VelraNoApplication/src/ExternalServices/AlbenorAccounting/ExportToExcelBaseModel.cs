namespace VelraNo.Application.ExternalServices.AlbenorAccounting;

public class ExportToExcelBaseModel
{
    public string SheetName { get; set; }
    public string Title { get; set; }
}
