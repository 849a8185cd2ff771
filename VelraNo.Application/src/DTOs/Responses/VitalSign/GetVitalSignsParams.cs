/*
 * Asks for one page of a single patient's vital signs.
 */
namespace VelraNo.Application.DTOs.Responses.VitalSign;

public class GetVitalSignsParams
{
    public int PatientId { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
