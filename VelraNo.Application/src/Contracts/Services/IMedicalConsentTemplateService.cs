/*
 * Declares consent template management. AddAsync returns the MedicalConsentTemplate entity and
 * GetAsync lists templates for the center given as a BaseCenterDto.
 */
using VelraNo.Application.DTOs.Requests.MedicalConsentTemplate;
using VelraNo.Application.DTOs.Responses.MedicalConsentTemplate;
using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.Contracts.Services;

public interface IMedicalConsentTemplateService
{
	Task<MedicalConsentTemplate> AddAsync(AddMedicalConsentTemplateDto addMedicalConsentDto);
	Task UpdateAsync(UpdateMedicalConsentTemplateDto updateMedicalConsentDto);
	Task<IEnumerable<GetMedicalConsentTemplateResponse>> GetAsync(BaseCenterDto baseCenterDto);
	Task DeleteAsync(int id);
	/// <summary>
	/// Shares GetMedicalConsentTemplateResponse with GetAsync but returns a single item selected by
	/// GetMedicalConsentTemplateParams.
	/// </summary>
	Task<GetMedicalConsentTemplateResponse> GetMedicalTemplateWithPatientInfoAsync(
		GetMedicalConsentTemplateParams getMedicalConsentTemplateParams);
}
