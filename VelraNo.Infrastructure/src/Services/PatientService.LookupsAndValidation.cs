/*
 * Patient lookups, creation-time validation and an insurance reassignment for the patient service.
 * GetByCustomIdAsync finds a patient by a custom id within one clinic or one office, and
 * GetByUserIdAsync finds one by its user id. Both read through the EF Core context and map the
 * entity to SinglePatientResponse with AutoMapper. ValidateAsync checks each reference id on a
 * PatientForCreateDto against its lookup service and throws BadRequestException at the first
 * unknown id. DeleteAsync is disabled, and UpdatePatientInsuranceAsync checks both ids before it
 * saves the new insurance on the patient.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.CustomId;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses.Patient;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CustomId;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto;
using VelraNo.Services.Dto.Requests;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services;

public partial class PatientService : IPatientService, IScopedDependency
{
    /// <summary>
    /// دریافت بیمار با  شماره پرونده سازمانی 
    /// </summary>
    /// <param name="getByCustomIdParams"></param>
    /// <returns></returns>
    /// <exception cref="BadRequestException"></exception>
    public async Task<SinglePatientResponse> GetByCustomIdAsync(GetByCustomIdParams getByCustomIdParams)
    {
        Patient patient;

        CustomPatientId customPatientId;
        // ClinicId takes precedence: when it has a value, OfficeId is ignored, and only when it is
        // null does the search use OfficeId.
        if (getByCustomIdParams.ClinicId.HasValue)
        {
            // A patient matches if any one of its custom ids has the requested CustomId under this
            // clinic; when several patients match, FirstOrDefaultAsync returns one of them.
            patient = await context.Patients.Include(x => x.CustomPatientIds).Include(x => x.User).Where(x => x.CustomPatientIds.Any(c => c.CustomId == getByCustomIdParams.CustomId && c.ClinicId == getByCustomIdParams.ClinicId)).FirstOrDefaultAsync();

            if (patient is null)
            {
                throw new BadRequestException("اطلاعات بیمار یافت نشد");
            }

            // This second query selects the custom-id row by clinic and patient only, not by
            // CustomId, so it supplies the CustomId and ArchiveCode that are copied into the
            // response.
            customPatientId = await context.CustomPatientIds.FirstOrDefaultAsync(x => x.ClinicId == getByCustomIdParams.ClinicId && x.PatientId == patient.Id);
        }
        else
        {
            // Office branch: it mirrors the clinic branch, with OfficeId taking the place of
            // ClinicId in both queries.
            patient = await context.Patients.Include(x => x.CustomPatientIds).Include(x => x.User).Where(x => x.CustomPatientIds.Any(c => c.CustomId == getByCustomIdParams.CustomId && c.OfficeId == getByCustomIdParams.OfficeId)).FirstOrDefaultAsync();

            if (patient is null)
            {
                throw new BadRequestException("اطلاعات بیمار یافت نشد");
            }

            customPatientId = await context.CustomPatientIds.FirstOrDefaultAsync(x => x.OfficeId == getByCustomIdParams.OfficeId && x.PatientId == patient.Id);
        }

        // The mapping runs on the loaded patient with its CustomPatientIds and User included; the
        // clinic- or office-specific values are then set by hand.
        SinglePatientResponse singlePatientResponse = mapper.Map<SinglePatientResponse>(patient);

        // If no row was found, CustomId falls back to 0 and ArchiveCode stays null. For example, a
        // null customPatientId gives CustomId 0.
        singlePatientResponse.CustomId = customPatientId?.CustomId ?? 0;
        singlePatientResponse.ArchiveCode = customPatientId?.ArchiveCode;

        return singlePatientResponse;

    }
 

    public async Task<SinglePatientResponse> GetByUserIdAsync(int userId)
    {
        // This read is not tracked and includes Insurance and User, not CustomPatientIds, so the
        // response has no custom id. When no patient has this user id, the null result is passed
        // straight to the mapper.
        var result = await context.Patients.AsNoTracking().Include(x => x.Insurance).Include(x => x.User).FirstOrDefaultAsync(x => x.UserId == userId);

        return mapper.Map<SinglePatientResponse>(result);
    }

    #region Migration Method

    /// <summary>
    /// Every call throws, so no patient can be deleted through this service.
    /// </summary>
    public Task DeleteAsync(int id)
    {
        throw new BadRequestException("سرویس حذف بیمار غیر فعال می باشد");
    }
    #endregion

    #region Validation

    /// <summary>
    /// The checks run in a fixed order and stop at the first failure. InsuranceId is always
    /// checked, and each optional id only when it has a value. For example, a null JobId with an
    /// unknown EducationId gives the education error.
    /// </summary>
    private async Task ValidateAsync(PatientForCreateDto request)
    {

        if (!await insuranceService.IsInsuranceExists(request.InsuranceId))
        {
            throw new BadRequestException("کد بیمه وارد شده صحیح نمی باشد");
        }

        if (request.JobId.HasValue)
        {
            if (!await jobService.IsExist(request.JobId.Value))
            {
                throw new BadRequestException("کد شغل وارد شده صحیح نمی باشد");
            }
        }

        if (request.EducationId.HasValue)
        {
            if (!await educationService.IsExist(request.EducationId.Value))
            {
                throw new BadRequestException("کد مدرک تحصیلی وارد شده صحیح نمی باشد");
            }
        }

        if (request.MaritalStatusId.HasValue)
        {
            if (!await maritalStatusService.IsExistAsync(request.MaritalStatusId.Value))
            {
                throw new BadRequestException("کد وضعیت تاهل وارد شده صحیح نمی باشد");
            }
        }

        if (request.ReasonForReferenceId.HasValue)
        {
            if (!await reasonForReferenceService.IsExistAsync(request.ReasonForReferenceId.Value))
            {
                throw new BadRequestException("کد علت مراجعه وارد شده صحیح نمی باشد");
            }
        }

        if (request.SupplementInuranceId.HasValue)
        {
            if (!await supplementaryInsuranceService.IsExistAsync(request.SupplementInuranceId.Value))
            {
                throw new BadRequestException("کد بیمه تکمیلی  وارد شده صحیح نمی باشد");
            }
        }

        if (request.CityId.HasValue)
        {
            if (!await iranCities.IsExistAsync(request.CityId.Value))
            {
                throw new BadRequestException("کد شهر وارد شده صحیح نمی باشد");
            }
        }

        if (request.AreaId.HasValue)
        {
            if (!await iranCityAreaService.IsExistAsync(request.AreaId.Value))
            {
                throw new BadRequestException("کد منطقه وارد شده صحیح نمی باشد");
            }
        }

        if (request.InsuranceFundsId.HasValue)
        {
            if (!await insuranceFundsService.IsExistAsync(request.InsuranceFundsId.Value))
            {
                throw new BadRequestException("کد صندوق بیمه صحیح نمی باشد");
            }
        }

        if (request.ReagentId.HasValue)
        {
            if (!await reagentService.IsExistsAsync(request.ReagentId.Value))
            {
                throw new BadRequestException("کد معرف  صحیح نمی باشد");
            }
        }
        if (request.AwarenessMethodId.HasValue)
        {
            if (!await awarenessMethodService.AwarenessMethodIsExist(request.AwarenessMethodId.Value))
            {
                throw new BadRequestException("کد نحوه آشنایی صحیح نمی باشد");
            }
        }
    }
    #endregion

    #region Migration

    public async Task UpdatePatientInsuranceAsync(UpdatePatientInsuranceDto updatePatientInsuranceDto)
    {
        // The patient is loaded through the repository, and an unknown id gives the same not-found
        // error used by the lookups.
        var patient = await patientRepository.FindAsync(updatePatientInsuranceDto.PatientId);

        if (patient is null)
        {
            throw new BadRequestException("اطلاعات بیمار یافت نشد");
        }

        // Existence is checked directly against the Insurances set rather than through
        // insuranceService.
        if (!await context.Insurances.AnyAsync(x => x.Id == updatePatientInsuranceDto.InsuranceId))
        {
            throw new BadRequestException("کد بیمه وارد شده صحیح نمی باشد");
        }

        patient.InsuranceId = updatePatientInsuranceDto.InsuranceId;

        // Saving is done on the context, not on the repository, after the new InsuranceId is
        // assigned.
        await context.SaveChangesAsync();
    }

    #endregion
}
