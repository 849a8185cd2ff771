namespace VelraNo.Application.DTOs.Responses;

public class CustomSystemSummaryResponse
{
    public string TotalReceptions { get; set; }
    public int DoneServicesCount { get; set; }
    public string TotalPatients { get; set; }
    public string NewPatients { get; set; }
    public string UnRegisterPatients { get; set; }
    public string ReceiptCounts { get; set; }
    public long DiscountDutyAmount { get; set; }
    public string TotalServicesBasedOnType { get; set; }
    public long TotalServicesCost { get; set; }
    public long TotalUsedMaterialCost { get; set; }
    public string TotalDoneServices { get; set; }
    public string TotalElectronicPrescribe { get; set; }
}
