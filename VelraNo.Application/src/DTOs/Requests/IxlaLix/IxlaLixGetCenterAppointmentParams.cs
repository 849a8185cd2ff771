/*
 * Filters one center's appointments by secret key and by doctor and patient national codes. It
 * takes an optional DateOnly range and optional paging.
 */
namespace VelraNo.Application.DTOs.Requests.IxlaLix;

public class IxlaLixGetCenterAppointmentParams
{
    public string CenterSecretKey { get; set; }
    public string NationalCodeDoctor { get; set; }
    public string NationalCodePatient { get; set; }
    public DateOnly? From { get; set; }
    public DateOnly? UpTo { get; set; }
    public int? PageNumber { get; set; }
    public int? PageSize { get; set; }
}
