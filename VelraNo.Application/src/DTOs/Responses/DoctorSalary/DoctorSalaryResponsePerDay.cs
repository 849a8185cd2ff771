namespace VelraNo.Application.DTOs.Responses.DoctorSalary;

/// <summary>
/// One day of the doctor's month: its fixed amount, counts and the doctor's share of each done service.
/// </summary>
public class DoctorSalaryResponsePerDay
{
    public DateTime CreateDate { get; set; }
    public long FixedDailyAmount { get; set; }
    public int ReceptionCount { get; set; }
    public int PatientCount { get; set; }
    public List<DoctorFinancialAmountService> DoneServices { get; set; } = [];
}
