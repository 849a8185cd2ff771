/*
 * Reads allergy groups and signs as select lists and adds, lists and removes a patient's allergy
 * records through the EF Core context. AutoMapper shapes both the input entity and every response.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Allergies;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.Allergies;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services;

public class AllergiesService : IAllergiesService, IScopedDependency
{
    private ApplicationDbContext _context;
    private IMapper _mapper;

    public AllergiesService(ApplicationDbContext context, IMapper mapper)
    {
        _context = context;
        _mapper = mapper;
    }

    /// <summary>
    /// Returns every group with no filter or ordering, read without tracking since nothing is
    /// saved.
    /// </summary>
    public async Task<IEnumerable<SelectListResponseDto>> GetAllergiesGroupAsync()
    {
        var data = await _context.AllergiesGroups.AsNoTracking().ToListAsync();
        return _mapper.Map<IEnumerable<SelectListResponseDto>>(data);
    }

    public async Task<IEnumerable<SelectListResponseDto>> GetAllergiesSignsAsync()
    {
        var data = await _context.AllergiesSigns.AsNoTracking().ToListAsync();
        return _mapper.Map<IEnumerable<SelectListResponseDto>>(data);
    }

    /// <summary>
    /// Insert is saved at once without a transaction; the mapping decides which DTO fields reach
    /// the entity.
    /// </summary>
    public async Task AddPatientAllergyAsync(AddPatientAllergyDto addPatientAllergyDto)
    {
        Ensure.ArgumentNotNull(addPatientAllergyDto, nameof(addPatientAllergyDto));

        var entity = _mapper.Map<Domain.Entities.PatientAllergy>(addPatientAllergyDto);

        _context.PatientAllergies.Add(entity);
        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<GetPatientAllergiesResponse>> GetPatientAllergiesAsync(int patientId,int? receptionId)
    {
        // Group and sign navigations are loaded so the response mapping can read their data from
        // each allergy.
        var query = _context.PatientAllergies
            .Include(x=>x.AllergiesGroup)
            .Include(x=>x.AllergiesSign)
            .Where(x => x.PatientId == patientId)
            .AsNoTracking();
        // With no receptionId all of the patient's allergies are returned; with one, only those
        // recorded for that reception.
        if(receptionId.HasValue)
        {
            query = query.Where(x => x.ReceptionId == receptionId.Value);
        }

        var data = await query.ToListAsync();

        return _mapper.Map<IEnumerable<GetPatientAllergiesResponse>>(data);
    }

    public async Task RemovePatientAllergyAsync(int id)
    {

        // Missing id throws BadRequestException rather than deleting nothing.
        var model = await _context.PatientAllergies.FindAsync(id);

        if (model is null)
            throw new BadRequestException("اطلاعات آلرژی یافت نشد");

        _context.PatientAllergies.Remove(model);
        await _context.SaveChangesAsync();
    }
}
