using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.WareHouseRotation;

/// <summary>
/// A row of the warehouse rotation list as exported to Excel.
/// </summary>
public class GetWarehouseRotationListExportResponse
{
    [Display(Name = "شناسه")]
    public int Id { get; set; }
    [Display(Name = "انبار")]
    public string WarehouseTitle { get; set; }
    [Display(Name = "تاریخ")]
    public DateTime Date { get; set; }
    [Display(Name = "توضیحات")]
    public string? Description { get; set; }
    [Display(Name = "کسری")]
    public decimal DeductionCount { get; set; }
    [Display(Name = "اضافه")]
    public decimal AdditionCount { get; set; }
}
