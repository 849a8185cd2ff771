namespace VelraNo.Application.DTOs.Requests.IxlaLix;

public class IxlaLixGetReceptionDetailsParams
{
    /// <summary>
    /// CenterId is a string, while both other ids are ints.
    /// </summary>
    public string CenterId { get; set; }
    public int ReceptionId { get; set; }
    public int PatientId { get; set; }
}
