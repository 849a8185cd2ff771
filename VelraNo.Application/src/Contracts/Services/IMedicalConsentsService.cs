/*
 * Declares medical consent records. AddAsync returns the MedicalConsent entity, update and delete
 * return a bare Task, and GetAsync is paged by GetGetMedicalConsentParams.
 */
using VelraNo.Application.DTOs.Requests.MedicalConsent;
using VelraNo.Application.DTOs.Responses.MedicalConsent;
using VelraNo.Domain.Entities;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services;

public interface IMedicalConsentsService
{
	Task<MedicalConsent> AddAsync(AddMedicalConsentDto addMedicalConsentDto);
	Task UpdateAsync(UpdateMedicalConsentDto updateMedicalConsentDto);

	Task<PagedList<GetMedicalConsentResponse>> GetAsync(
		GetGetMedicalConsentParams getGetMedicalConsentParams);
	Task DeleteAsync(int id);
}
