/*
 * Paged search of log entries by creator, a list of log types, reception, patient, doctor,
 * secretary or assistant, and a From–UpTo date range.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.AlbenorLog;

public class SearchLogParams
{
    public int? CreatorId { get; set; }
    public List<PrilalorLogType> LogTypes { get; set; }
    public int? ReceptionId { get; set; }
    public int? PatientId { get; set; }
    public int? DoctorId { get; set; }
    public int? SecretaryId { get; set; }
    public int? AssistantId { get; set; }
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
