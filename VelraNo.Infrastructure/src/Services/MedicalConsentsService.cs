/*
 * Manages medical consents: add and update first check that the patient and the consent template
 * exist, then map the DTO onto an entity and save. Paged reads are limited to a clinic and office,
 * with an optional patient filter. Delete removes the row outright. Lookups that find nothing
 * raise BadRequestException.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.MedicalConsent;
using VelraNo.Application.DTOs.Responses.MedicalConsent;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Infrastructure.Services;

public class MedicalConsentsService : IMedicalConsentsService, IScopedDependency
{
	private readonly ApplicationDbContext _context;

	private readonly IMapper _mapper;

	public MedicalConsentsService(ApplicationDbContext context, IMapper mapper)
	{
		_context = context;
		_mapper = mapper;
	}

	public async Task<MedicalConsent> AddAsync(AddMedicalConsentDto addMedicalConsentDto)
	{
		Ensure.ArgumentNotNull(addMedicalConsentDto, "addMedicalConsentDto");
		// Validation runs before mapping, so a missing patient or template throws before anything
		// is added.
		await ValidateRequest(addMedicalConsentDto.PatientId, addMedicalConsentDto.MedicalConsentTemplateId);
		MedicalConsent data = _mapper.Map<MedicalConsent>(addMedicalConsentDto);
		await _context.MedicalConsents.AddAsync(data);
		await _context.SaveChangesAsync();
		return data;
	}

	public async Task UpdateAsync(UpdateMedicalConsentDto updateMedicalConsentDto)
	{
		Ensure.ArgumentNotNull(updateMedicalConsentDto, "updateMedicalConsentDto");
		// Referenced ids are checked before the consent itself is loaded, so a bad patient id
		// throws even when the consent id is also wrong.
		await ValidateRequest(updateMedicalConsentDto.PatientId, updateMedicalConsentDto.MedicalConsentTemplateId);
		MedicalConsent medicalConsent = await _context.MedicalConsents.FirstOrDefaultAsync((MedicalConsent x) => x.Id == updateMedicalConsentDto.Id);
		if (medicalConsent == null)
		{
			throw new BadRequestException("اطلاعات درخواستی یافت نشد");
		}
		// Mapping onto the tracked entity lets SaveChangesAsync persist only the changed fields.
		_mapper.Map(updateMedicalConsentDto, medicalConsent);
		await _context.SaveChangesAsync();
	}

	public async Task<PagedList<GetMedicalConsentResponse>> GetAsync(GetGetMedicalConsentParams getGetMedicalConsentParams)
	{
		Ensure.ArgumentNotNull(getGetMedicalConsentParams, "getGetMedicalConsentParams");
		// No ordering is applied here before paging, unlike certificate listing.
		IQueryable<MedicalConsent> query = from x in _context.MedicalConsents.AsNoTracking().Include((MedicalConsent x) => x.Patient).ThenInclude((Patient x) => x.User)
			where x.OfficeId == getGetMedicalConsentParams.OfficeId && x.ClinicId == getGetMedicalConsentParams.ClinicId
			select x;
		if (getGetMedicalConsentParams.PatientId.HasValue)
		{
			// Added only when PatientId has a value; otherwise every patient in the office and
			// clinic is paged.
			query = query.Where((MedicalConsent x) => x.PatientId == getGetMedicalConsentParams.PatientId);
		}
		return await query.ToPagedList<MedicalConsent, GetMedicalConsentResponse>(_mapper, getGetMedicalConsentParams.PageNumber, getGetMedicalConsentParams.PageSize);
	}

	public async Task DeleteAsync(int id)
	{
		MedicalConsent medicalConsent = await _context.MedicalConsents.FirstOrDefaultAsync((MedicalConsent x) => x.Id == id);
		if (medicalConsent == null)
		{
			throw new BadRequestException("اطلاعات درخواستی یافت نشد");
		}
		_context.MedicalConsents.Remove(medicalConsent);
		await _context.SaveChangesAsync();
	}

	private async Task ValidateRequest(int patientId, int templateId)
	{
		// AllAsync with != is true only when no row has this id. For example, with patients 1 and
		// 2, id 3 gives true and throws, while id 2 passes. An empty table also gives true and
		// throws.
		if (await _context.Patients.AllAsync((Patient x) => x.Id != patientId))
		{
			throw new BadRequestException("اطلاعات بیمار یافت نشد");
		}
		// Same existence test for the template id, run only after the patient check passes.
		if (await _context.MedicalConsentTemplates.AllAsync((MedicalConsentTemplate x) => x.Id != templateId))
		{
			throw new BadRequestException("اطلاعات الگوی رضایتنامه یافت نشد");
		}
	}
}
