namespace VelraNo.Infrastructure.Services;

/// <summary>
/// One month's earnings of a doctor from the services done (the class as DoctorSalarySettingService.13.cs holds it; that piece stays out).
/// </summary>
public class DoctorDoneServiceAmount
{
    public long ServiceCost { get; set; }
    public long DoctorDiscount { get; set; }
    public long DoctorShareAmount { get; set; }
    public long CenterShareAmount { get; set; }
    public int ReceptionCount { get; set; }
    public int PatientCount { get; set; }
}
