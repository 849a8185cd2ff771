/*
 * Builds a select list of every doctor row, with no filter or ordering, by projecting each one
 * from the EF Core context into a response object in one awaited query. Center, city and state are
 * reached through the doctor's department links, using the department's office when it has one and
 * its clinic otherwise.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using System.Net.Http.Headers;
using System.Text.Json;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Departmetns;
using System.Security.Cryptography;
using Newtonsoft.Json;
using VelraNo.Domain.Entities;

namespace VelraNo.Infrastructure.Services;

public partial class IxlaLixService : IIxlaLixService, IScopedDependency
{
    public async Task<List<IxlaLixGetDoctorSelectListResponse>> GetDoctorSelectList()
    {
        // Unset gender maps to 0. City and state come from the first department link only, and are
        // null when there is none. CenterId instead keeps one id per department. Each service
        // carries its clinic's id, or the office's id when no clinic is set.
        return  await _context.Doctors.Select(x => new IxlaLixGetDoctorSelectListResponse()
        {
            Bio = x.Bio,
            CenterId = x.DoctorDepartments.Select(x => x.Department.Office != null ? x.Department.Office.UniqeId : x.Department.Clinic.UniqeId),
            FirstName = x.User.FirstName,
            LastName = x.User.LastName,
            Comment = x.User.Comment + " " + x.Comment,
            OverFifteenYearsExperience = x.OverFifteenYearsExperience,
            DoctorId = x.Id,
            DayVisitTime = x.DurationOfVisit,
            NationalCode = x.User.NationalCode,
            ExpertiseName = x.Expertise.Title,
            NumberMedicalSystem = x.MedicalSystemCode,
            Gender = (int)(x.User.Gender ?? 0),
            Mobile = x.User.Mobile,
            CityName = x.DoctorDepartments.Select(x =>x.Department.Office != null? x.Department.Office.City.Name: x.Department.Clinic.City.Name).FirstOrDefault(),
            StateName = x.DoctorDepartments.Select(x =>x.Department.Office != null ? x.Department.Office.City.State.Name : x.Department.Clinic.City.State.Name).FirstOrDefault(),
            Services = x.DoctorCenterServices.Select(x => new IxlaLixGetServiceNamesResponse(x.ServiceDetail.Title, x.ServiceDetail.Type, x.Clinic != null ? x.Clinic.UniqeId : x.Office.UniqeId))
        }).ToListAsync();
    }
}
