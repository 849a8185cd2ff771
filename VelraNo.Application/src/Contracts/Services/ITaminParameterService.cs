/*
 * Contract for lookup pairs; the optional doctor id on three members defaults to null, and only
 * GetUsages and GetParaClinicTypes are synchronous.
 */
using VelraNo.Application.DTOs.Responses;

namespace VelraNo.Application.Contracts.Services;

public interface ITaminParameterService
{
    IEnumerable<KeyValuePair<string, string>> GetParaClinicTypes();
    Task<IEnumerable<KeyValuePair<int, string>>> GetInstructions(int? doctorId = null);
    IEnumerable<KeyValuePair<int, string>> GetUsages(int? doctorId = null);
    Task<IEnumerable<KeyValuePair<int, string>>> GetNumberOfPeriods(int? doctorId = null);
}
