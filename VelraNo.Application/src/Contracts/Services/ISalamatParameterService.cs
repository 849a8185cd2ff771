/*
 * Parameter lookups returning key-value pairs. Both consummation lookups take an optional doctor
 * id, and only the instructions lookup is asynchronous.
 */
using VelraNo.Application.DTOs.Requests;
using VelraNo.Application.Helpers;
using VelraNo.Application.DTOs.Requests.RoleGroups;

namespace VelraNo.Application.Contracts.Services;

public interface ISalamatParameterService
{
    Task<IEnumerable<KeyValuePair<string, string>>> GetConsummationInstructions(int? doctorId = null);
    IEnumerable<KeyValuePair<string, Dictionary<string, string>>> GetConsummationSizeV2(int? doctorId = null);
    IEnumerable<KeyValuePair<int, string>> GetParaClinicTypes();
}
