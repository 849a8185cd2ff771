/*
 * Defines doctor operations: two creation forms, update, several lookups, a state toggle, select
 * lists, Excel import and automatic center service creation. Both creation methods return the
 * Doctor entity and take useTransaction, which defaults to true.
 */
using Microsoft.AspNetCore.Http;
using VelraNo.Application.DTOs.Requests.CustomId;
using VelraNo.Application.DTOs.Requests.Doctor;
using VelraNo.Application.DTOs.Requests.DoctorCenterService;
using VelraNo.Application.DTOs.Responses.Doctor;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;

namespace VelraNo.Application.Contracts.Services
{
    public interface IDoctorService
    {
        Task<Doctor> AddAsync(CreateDoctorDto doctorDto, bool useTransaction = true);
        Task UpdateAsync(UpdateDoctorDto doctorDto);
        Task<IEnumerable<DoctorListResponse>> GetDoctorsAsync(GetDoctorsDto getDoctorsDto);
        Task<SingleDoctorResponse> GetDoctorAsync(int id);
        Task ToggleDoctorStateAsync(int doctorId);
        Task<SingleDoctorResponse> GetDoctorByUserIdAsync(int userId);
        Task<SingleDoctorResponse> GetDoctorByNationalCodeAsync(string nationalCode);
        Task<SingleDoctorResponse> GetDoctorByCustomIdAsync(GetByCustomIdParams getByCustomId);
        Task<Doctor> AddDoctorWithSalamatInfoAsync(AddDoctorWithSalamatInfoDto doctorDto, bool useTransaction = true);
        Task<CenterServiceDetail> AddAutoDoctorCenterServiceAsync(AddAutoDoctorCenterServiceDto addAutoDoctorCenterService);
        /// <summary>
        /// Takes no parameters, unlike the other single-doctor lookups, which take an id, user id,
        /// national code or custom id.
        /// </summary>
        Task<SingleDoctorResponse> GetTechnicalAssistantAsync();
        IEnumerable<SelectListItemDto> GetMunicipalityDoctorGroupTypes();
        /// <summary>
        /// departmentId is optional and defaults to null, while name has no default.
        /// </summary>
        Task<IEnumerable<SelectListItemDto>> GetSelectListAsync(string name, int? departmentId = null);
        /// <summary>
        /// Takes an uploaded ASP.NET Core IFormFile and a department id, and returns a string.
        /// </summary>
        Task<string> ImportDoctorFromExcelAsync(IFormFile excelFile, int departmentId);
    }
}
