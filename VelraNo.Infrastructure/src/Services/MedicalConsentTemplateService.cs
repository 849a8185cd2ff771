/*
 * Creates, edits, lists and deletes medical consent templates in the database through EF Core, and
 * uses AutoMapper to convert between request DTOs, entities and response DTOs. Each write loads or
 * builds an entity on the injected context and saves it at once. Read queries use AsNoTracking.
 * One method fills a template's text with one patient's details before returning it. Missing rows
 * raise BadRequestException.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.MedicalConsentTemplate;
using VelraNo.Application.DTOs.Responses.MedicalConsentTemplate;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services;

public class MedicalConsentTemplateService : IMedicalConsentTemplateService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    public MedicalConsentTemplateService(ApplicationDbContext context, IMapper mapper)
    {
        _context = context;
        _mapper = mapper;
    }

    public async Task<MedicalConsentTemplate> AddAsync(AddMedicalConsentTemplateDto addMedicalConsentDto)
    {
        Ensure.ArgumentNotNull(addMedicalConsentDto, nameof(addMedicalConsentDto));

        // AutoMapper builds a new entity from the DTO. After SaveChangesAsync, EF fills in
        // store-generated values such as the key on this same instance, which is then returned.
        var data = _mapper.Map<MedicalConsentTemplate>(addMedicalConsentDto);
        await _context.MedicalConsentTemplates.AddAsync(data);
        await _context.SaveChangesAsync();

        return data;
    }


    public async Task UpdateAsync(UpdateMedicalConsentTemplateDto updateMedicalConsentDto)
    {
        Ensure.ArgumentNotNull(updateMedicalConsentDto, nameof(updateMedicalConsentDto));

        // The query is tracked, without AsNoTracking, so SaveChangesAsync sees the changes
        // AutoMapper copies onto this instance.
        var data = await _context.MedicalConsentTemplates.FirstOrDefaultAsync(x => x.Id == updateMedicalConsentDto.Id);
        if (data == null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        // Mapping onto the existing instance overwrites its mapped properties in place rather than
        // creating a new entity.
        _mapper.Map(updateMedicalConsentDto, data);
        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<GetMedicalConsentTemplateResponse>> GetAsync(BaseCenterDto baseCenterDto)
    {
        Ensure.ArgumentNotNull(baseCenterDto, nameof(baseCenterDto));

        // A template matches only when both its office and its clinic equal the request's. If
        // nothing matches, an empty sequence is returned.
        var data = await _context.MedicalConsentTemplates.AsNoTracking().Where(x=>x.OfficeId == baseCenterDto.OfficeId && x.ClinicId == baseCenterDto.ClinicId).ToListAsync();
        return _mapper.Map<IEnumerable<GetMedicalConsentTemplateResponse>>(data);
    }

    public async Task<GetMedicalConsentTemplateResponse> GetMedicalTemplateWithPatientInfoAsync(GetMedicalConsentTemplateParams getMedicalConsentTemplateParams)
    {
        Ensure.ArgumentNotNull(getMedicalConsentTemplateParams, nameof(getMedicalConsentTemplateParams));

        // The template is untracked, so the substituted Text below changes only this in-memory
        // copy and is never saved back.
        var templateData = await _context.MedicalConsentTemplates.AsNoTracking().FirstOrDefaultAsync(x => x.Id == getMedicalConsentTemplateParams.TemplateId);
        if (templateData == null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        // User is included because the name, national code, birth date and father name are read
        // from it. Birth place comes from the patient itself.
        var patientInfo = await _context.Patients.AsNoTracking().Include(x=>x.User).FirstOrDefaultAsync(x => x.Id == getMedicalConsentTemplateParams.PatientId);
        if (patientInfo == null)
            throw new BadRequestException("اطلاعات بیمار یافت نشد");

        // A missing birth date, blank birth place or blank father name becomes the same fixed
        // marker string instead of an empty value.
        var patientBirthDate = !patientInfo.User.BirthDate.HasValue ? "#ثبت نشده#" : patientInfo.User.BirthDate.Value.ToJalaliDate();
        var patientBirthPlace = string.IsNullOrWhiteSpace(patientInfo.BirthPlace) ? "#ثبت نشده#" : patientInfo.BirthPlace;
        var patientFatherName = string.IsNullOrWhiteSpace(patientInfo.User.FatherName) ? "#ثبت نشده#" : patientInfo.User.FatherName;

        // Each Replace is ordinal and swaps every occurrence. Tokens that are absent are left
        // untouched. For example, FirstName "Ali" and LastName "Rad" turn #PATIENTNAME# into "Ali
        // Rad". A null NationalCode removes its token.
        templateData.Text = templateData.Text
            .Replace("#FATHERNAME#", patientFatherName)
            .Replace("#PATIENTNAME#", $"{patientInfo.User.FirstName} {patientInfo.User.LastName}")
            .Replace("#NATIONALCODE#", patientInfo.User.NationalCode)
            .Replace("#BIRTHDATE#", patientBirthDate)
            .Replace("#BIRTHPLACE#", patientBirthPlace);

        return _mapper.Map<GetMedicalConsentTemplateResponse>(templateData);
    }



    public async Task DeleteAsync(int id)
    {
        // The entity is loaded with tracking so that Remove can mark it as deleted for
        // SaveChangesAsync.
        var data = await _context.MedicalConsentTemplates.FirstOrDefaultAsync(x => x.Id == id);
        if (data == null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        _context.MedicalConsentTemplates.Remove(data);
        await _context.SaveChangesAsync();
    }
}
