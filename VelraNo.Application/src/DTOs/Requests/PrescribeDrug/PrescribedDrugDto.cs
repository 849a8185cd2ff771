namespace VelraNo.Application.DTOs.Requests.PrescribeDrug;

/// <summary>
/// One drug prescribed for a reception, as sent to be saved as a PrescribedDrug.
/// </summary>
public class PrescribedDrugDto
{
    public int InsuranceId { get; set; }
    public int? DoneServiceId { get; set; }
    public string NationalNumber { get; set; }
    public string DrugTitle { get; set; }
    public string Format { get; set; }
    public int Count { get; set; }
    public string Consumption { get; set; }
    public string ConsumptionInstruction { get; set; }
    public string Usage { get; set; }
    public string CheckCode { get; set; }
    public string Comment { get; set; }
    public string GenericCode { get; set; }
    public string SrvCode { get; set; }
}
