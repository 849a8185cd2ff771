/*
 * Declares one paged query whose rows are string-keyed dictionaries, so no fixed type defines a
 * record's columns.
 */
using VelraNo.Application.DTOs.Requests.PatientRecord;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services;

public interface IPatientRecordService
{
    Task<PagedList<Dictionary<string, object>>> GetAsync(GetPatientRecordParams request);
}
