/*
 * Holds the same single optional national code as IxlaLixGetCentersForPatientParams.
 */
namespace VelraNo.Application.DTOs.Requests.IxlaLix;

public class IxlaLixGetDoctorsForPatientParams
{
    public string? NationalCode { get; set; }
}
