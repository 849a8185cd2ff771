/*
 * Declares medical certificate management. Add, update and delete return a bare Task, GetAsync is
 * paged by GetMedicalCertificateRequestParams, and both reads return MedicalCertificateResponse.
 */
using VelraNo.Application.DTOs.Requests.MedicalCertificate;
using VelraNo.Application.DTOs.Responses.MedicalCertificate;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services;

public interface IMedicalCertificateService
{
	Task AddAsync(AddMedicalCertificateRequestDto request);
	Task DeleteAsync(int id);
	Task<PagedList<MedicalCertificateResponse>> GetAsync(GetMedicalCertificateRequestParams request);
	Task<MedicalCertificateResponse> GetByIdAsync(int id);
	Task UpdateAsync(UpdateMedicalCertificateRequestDto request);
}
