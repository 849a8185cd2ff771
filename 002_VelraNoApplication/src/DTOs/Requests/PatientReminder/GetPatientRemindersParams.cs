namespace VelraNo.Application.DTOs.Requests.PatientReminder;

public class GetPatientRemindersParams
{
    public int PatientId { get; set; }
    public string PatientNationalCode { get; set; }
    public string PatientMobile { get; set; }
    public int? PatientCustomId { get; set; }
    public string AlwaysShow { get; set; }
    public bool ShowDeleted { get; set; }
    public bool ShowFinals { get; set; }
}
