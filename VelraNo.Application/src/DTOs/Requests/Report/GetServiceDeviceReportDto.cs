namespace VelraNo.Application.DTOs.Requests.Report;

/// <summary>
/// One use of a device in a done service: the device, how much it was used, and the reception.
/// </summary>
public class GetServiceDeviceReportDto
{
    public int Id { get; set; }
    public int ServiceDeviceId { get; set; }
    public string ServiceDeviceName { get; set; }
    public double ServiceDeviceUsage { get; set; }
    public int DoneServiceId { get; set; }
    public int DoneServiceReceptionId { get; set; }
    public DateTime DoneServiceReceptionReceptionDate { get; set; }
}

/// <summary>
/// One row of the device usage report's Excel export.
/// </summary>
public class GetServiceDeviceReportExportDto
{
    [Display(Name = "دستگاه")] public string ServiceDeviceName { get; set; }
    [Display(Name = "میزان کارکرد")] public double ServiceDeviceUsage { get; set; }
    [Display(Name = "شماره پذیرش")] public int DoneServiceReceptionId { get; set; }
    [Display(Name = "تاریخ پذیرش")] public DateTime DoneServiceReceptionReceptionDate { get; set; }
}
