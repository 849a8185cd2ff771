namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// The next visit date of a reception's patient, with a comment.
/// </summary>
public class SetNextVisitDateRequest
{
    public int ReceptionId { get; set; }
    public DateTime? NextVisitDate { get; set; }
    public string NextVisitDateComment { get; set; }
}
