/*
 * Reads patients for IxlaLix as flat response objects, joining the user, city and area. CenterId
 * is the set of center GUIDs linked to the patient. For each center link it takes the office's
 * UniqeId if an office is set, and otherwise the clinic's.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.IxlaLix;
using VelraNo.Application.DTOs.Requests.Departmetns;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using RestSharp;

namespace VelraNo.Infrastructure.Services;

public partial class IxlaLixService : IIxlaLixService, IScopedDependency
{
    /// <summary>
    /// Projects every patient with no filter or paging, and the entities stay tracked. A missing
    /// gender becomes 0.
    /// </summary>
    public async Task<List<IxlaLixGetPatientSelectListResponse>> GetAllSelectPatient()
    {
        return await _context.Patients.Select(x => new IxlaLixGetPatientSelectListResponse
        {
            CenterId = x.CenterPatients.Select(x => x.Office != null ? x.Office.UniqeId : x.Clinic.UniqeId),
            FirstName = x.User.FirstName,
            LastName = x.User.LastName,
            PatientId = x.Id,
            NationalCode = x.User.NationalCode,
            Mobile = x.User.Mobile,
            BirthDate = x.User.BirthDate,
            Email = x.User.Email,
            Gender = (int)(x.User.Gender ?? 0),
            CityName = x.City.Name,
            StateName = x.Area.Name
        }).ToListAsync();
    }

    /// <summary>
    /// The filter runs on the projected shape, matching the patient id and requiring CenterId to
    /// appear among the patient's center GUIDs. Guid.Parse throws on a null or badly formatted
    /// CenterId before any query runs. If nothing matches, the result is null.
    /// </summary>
    public async Task<IxlaLixGetPatientByIdResponse> GetPatientById(int id, string CenterId)
    {
        return await _context.Patients.Select(x => new IxlaLixGetPatientByIdResponse
        {
            CenterId = x.CenterPatients.Select(x => x.Office != null ? x.Office.UniqeId : x.Clinic.UniqeId),
            FirstName = x.User.FirstName,
            LastName = x.User.LastName,
            PatientId = x.Id,
            NationalCode = x.User.NationalCode,
            Mobile = x.User.Mobile,
            BirthDate = x.User.BirthDate,
            Email = x.User.Email,
            Gender = (int)(x.User.Gender ?? 0),
            CityName = x.City.Name,
            StateName = x.Area.Name
        }).AsNoTracking().FirstOrDefaultAsync(p => p.CenterId.Contains(Guid.Parse(CenterId)) && p.PatientId == id);
    }
}
