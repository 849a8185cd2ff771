namespace VelraNo.Infrastructure.Services;

/// <summary>
/// One month's earnings of a doctor from the services done (the class as the out-of-build DoctorSalarySettingService piece with GetDoctorDoneServiceAmount holds it).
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
