namespace VelraNo.Application.DTOs.Requests.Report;

public class GetDoctorFinancialAmountWorkTimeParams
{
    public int DoctorId { get; set; }
    public bool IsDelete { get; set; }
}
