namespace VelraNo.Application.DTOs.Requests.Laboratory;

/// <summary>
/// One row of the lab tests workbook that seeds the lab's services, units and groups.
/// </summary>
public class LabTestModelFromExcel
{
    public string TestName { get; set; }
    public string ShortName { get; set; }
    public string Section { get; set; }
    public string KitUnit { get; set; }
    public string NormalRange { get; set; }
    public string NationalCode { get; set; }
}
