/*
 * Reserves times on one day for a service detail in a department. The person is a patient id or a
 * guest's mobile, name and national code. The reservation can also carry an optional shift range
 * and comment.
 */
namespace VelraNo.Application.DTOs.Requests.CenterServiceReserveTime;

public class CenterServiceReserveTimeDto
{
    public int DepartmentId { get; set; }
    public int ServiceDetailId { get; set; }
    public DateTime RequestDate { get; set; }
    public int? PatientId { get; set; }
    public string GuestMobile { get; set; }
    public bool InternalRequest { get; set; }
    public string GuestFirstName { get; set; }
    public string GuestLastName { get; set; }
    public string GuestNationalCode { get; set; }
    /// <summary>
    /// Several times may be asked for in one request.
    /// </summary>
    public TimeSpan[] RequestTimes { get; set; }
    public int? CenterServiceShiftRangeId { get; set; }
    public string? Comment { get; set; }
}
