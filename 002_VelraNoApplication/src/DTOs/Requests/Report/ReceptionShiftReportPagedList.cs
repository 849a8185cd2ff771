namespace VelraNo.Application.DTOs.Requests.Report;

public class ReceptionShiftReportPagedList
{
    public string List { get; set; }
    public string ExtraData { get; set; }
}
