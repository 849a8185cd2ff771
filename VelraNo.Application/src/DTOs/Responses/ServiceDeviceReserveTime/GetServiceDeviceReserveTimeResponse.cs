/*
 * Describes one service device's reservation calendar as a tree. Days are grouped by calendar
 * date, and each day holds its time slots as detail rows. A slot row can carry optional queue,
 * patient and guest data.
 */
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.DTOs.Responses.ServiceDeviceReserveTime;

public class GetServiceDeviceReserveTimeResponse
{
    public int ServiceDeviceId { get; set; }
    public string DeviceName { get; set; }
    /// <summary>
    /// Starts as an empty list, so callers can add days without a null check.
    /// </summary>
    public List<ServiceDeviceReserveTimeDay> Days { get; set; } = new();
    /// <summary>
    /// One page of the device bookings, filled by the paged list only.
    /// </summary>
    public PagedList<DoctorReserveTime> ServiceDeviceReserveTimes { get; set; }
}

/// <summary>
/// This is a record type, so two days with the same DateTime and the same list reference compare
/// equal.
/// </summary>
public record ServiceDeviceReserveTimeDay
{
    public DateTime DateTime { get; set; }
    public List<ServiceDeviceReserveTimeDetailResponse> ReserveTimes { get; set; } =
        new List<ServiceDeviceReserveTimeDetailResponse>();
}

public class ServiceDeviceReserveTimeDetailResponse
{
    /// <summary>
    /// This id is nullable, as are the shift range, queue, patient and confirmation fields, so a
    /// row can be sent with any of them unset.
    /// </summary>
    public int? Id { get; set; }
    public int ServiceDeviceId { get; set; }
    public int? ServiceDeviceShiftRangeId { get; set; }
    public TimeSpan Time { get; set; }
    public int? QueueId { get; set; }
    public int? PatientId { get; set; }
    public int? PatientCustomId { get; set; }
    public string PatientFullName { get; set; }
    public string PatientMobile { get; set; }
    public int VisitTime { get; set; }
    public DateTime? QueueDate { get; set; }
    public bool IsSmsSend { get; set; }
    public bool HaveReception { get; set; }
    public bool IsVisited { get; set; }
    public string PatientNationalCode { get; set; }
    public string GuestFirstName { get; set; }
    public string GuestLastName { get; set; }
    public string GuestNationalCode { get; set; }
    public string GuestMobile { get; set; }
    public bool? IsConfirmed { get; set; }
    public string Comment { get; set; }
    public string CreatorFullName { get; set; }
}
