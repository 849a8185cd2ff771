/*
 * Holds a single optional, nullable national code string.
 */
namespace VelraNo.Application.DTOs.Requests.IxlaLix;

public class IxlaLixGetCentersForPatientParams
{
    public string? NationalCode { get; set; }
}
