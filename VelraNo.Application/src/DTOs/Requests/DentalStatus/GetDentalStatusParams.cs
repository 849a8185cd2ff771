/*
 * Optional filters for dental statuses: a from-to date range, reception, patient, status, tooth
 * location and tooth type. A first-visit flag is also included.
 */
namespace VelraNo.Application.DTOs.Requests.DentalStatus;

public class GetDentalStatusParams
{
    /// <summary>
    /// Each filter is nullable, so any of them can be left out.
    /// </summary>
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
    public int? ReceptionId { get; set; }
    public int? PatientId { get; set; }
    public DentalStatusType? Status { get; set; }
    public ToothLocation? Location { get; set; }
    public ToothType? ToothType { get; set; }
    public bool? FirstVisit { get; set; }
}
