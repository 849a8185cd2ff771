namespace VelraNo.Application.DTOs.Responses.Report;

public class BanksReportResponse
{
    public byte[] Data { get; set; }
    public string DataForPrint { get; set; }
    public string ExtraData { get; set; }

    public class PaymentsListResponse
    {
    }
}
