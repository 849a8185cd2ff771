namespace VelraNo.Application.DTOs.Responses.Reception;

/// <summary>
/// One service of a reception as shown with it.
/// </summary>
public class ReceptionServiceForResponse
{
    public int Id { get; set; }
    public int CenterServiceDetailId { get; set; }
    public string ServiceName { get; set; }
    public int Count { get; set; }
    public long ServiceCost { get; set; }
    public long PatientShare { get; set; }
    public long InsuranceShareAmount { get; set; }
    public long Discount { get; set; }
    public DateTime? AnswerDate { get; set; }
}
