/*
 * Handles add, update, delete and paged or single reads for medical certificates directly on
 * ApplicationDbContext, with AutoMapper converting between request DTOs, entities and responses.
 * Missing rows raise BadRequestException. Reads use AsNoTracking and include the patient and its
 * user.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.MedicalCertificate;
using VelraNo.Application.DTOs.Responses.MedicalCertificate;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Infrastructure.Services;

public class MedicalCertificateService : IMedicalCertificateService, IScopedDependency
{
	private readonly ApplicationDbContext _context;

	private readonly IMapper _mapper;

	public MedicalCertificateService(ApplicationDbContext context, IMapper mapper)
	{
		_context = context;
		_mapper = mapper;
	}

	public async Task AddAsync(AddMedicalCertificateRequestDto request)
	{
		Ensure.ArgumentNotNull(request, "request");
		// The mapped entity is inserted without checking any referenced ids first.
		MedicalCertificate entity = _mapper.Map<MedicalCertificate>(request);
		_context.MedicalCertificates.Add(entity);
		await _context.SaveChangesAsync();
	}

	public async Task UpdateAsync(UpdateMedicalCertificateRequestDto request)
	{
		Ensure.ArgumentNotNull(request, "request");
		// Loaded tracked so that mapping the request onto it lets SaveChangesAsync write the
		// changed fields.
		MedicalCertificate medicalCertificate = await _context.MedicalCertificates.FirstOrDefaultAsync((MedicalCertificate x) => x.Id == request.Id);
		if (medicalCertificate == null)
		{
			throw new BadRequestException("اطلاعات گواهی یافت نشد");
		}
		_mapper.Map(request, medicalCertificate);
		await _context.SaveChangesAsync();
	}

	public async Task DeleteAsync(int id)
	{
		MedicalCertificate medicalCertificate = await _context.MedicalCertificates.FirstOrDefaultAsync((MedicalCertificate x) => x.Id == id);
		if (medicalCertificate == null)
		{
			throw new BadRequestException("اطلاعات گواهی یافت نشد");
		}
		// This is a hard delete; the row is removed on save.
		_context.MedicalCertificates.Remove(medicalCertificate);
		await _context.SaveChangesAsync();
	}

	public async Task<PagedList<MedicalCertificateResponse>> GetAsync(GetMedicalCertificateRequestParams request)
	{
		Ensure.ArgumentNotNull(request, "request");
		// Results are always limited to the requested clinic and office, newest first by
		// CreateDate. AsSingleQuery loads the patient and user joins in one SQL statement.
		IQueryable<MedicalCertificate> query = _context.MedicalCertificates.Include((MedicalCertificate x) => x.Patient).ThenInclude((Patient x) => x.User)
			.Where((MedicalCertificate x) => x.ClinicId == request.ClinicId && x.OfficeId == request.OfficeId)
			.OrderByDescending((MedicalCertificate x) => x.CreateDate).AsSingleQuery()
			.AsNoTracking();
		// The patient filter is optional and is added only when PatientId has a value.
		if (request.PatientId.HasValue)
		{
			query = query.Where((MedicalCertificate x) => x.PatientId == request.PatientId);
		}
		// ToPagedList takes the page number and size from the request and uses the mapper to build
		// response items.
		return await query.ToPagedList<MedicalCertificate, MedicalCertificateResponse>(_mapper, request.PageNumber, request.PageSize);
	}

	public async Task<MedicalCertificateResponse> GetByIdAsync(int id)
	{
		// Unlike GetAsync, this lookup is not limited to a clinic or office.
		MedicalCertificate medicalCertificate = await _context.MedicalCertificates.Include((MedicalCertificate x) => x.Patient).ThenInclude((Patient x) => x.User).AsNoTracking()
			.FirstOrDefaultAsync((MedicalCertificate x) => x.Id == id);
		if (medicalCertificate == null)
		{
			throw new BadRequestException("اطلاعات گواهی یافت نشد");
		}
		return _mapper.Map<MedicalCertificateResponse>(medicalCertificate);
	}
}
