/*
 * Carries the device booking request's fields plus ReplaceToId, and here PatientId is a required
 * int rather than nullable.
 */
namespace VelraNo.Application.DTOs.Requests.ReserveTime;

public class ReplaceServiceDeviceReserveTimeDto
{
    public int ReplaceToId { get; set; }
    public bool InternalRequest { get; set; }
    public int PatientId { get; set; }
    public int ServiceDeviceId { get; set; }
    public int? ServiceDeviceShiftRangeId { get; set; }
    public int DepartmentId { get; set; }
    /// <summary>
    /// RequestTimes is an array, so one request can name several times on RequestDate.
    /// </summary>
    public TimeSpan[] RequestTimes { get; set; }
    public DateTime RequestDate { get; set; }
    public string? Comment { get; set; }
    public string GuestFirstName { get; set; }
    public string GuestLastName { get; set; }
    public string GuestNationalCode { get; set; }
    public string GuestMobile { get; set; }
}
