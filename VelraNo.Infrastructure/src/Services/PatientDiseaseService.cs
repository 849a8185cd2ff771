/*
 * Stores, lists and removes a patient's disease records through ApplicationDbContext, with
 * AutoMapper turning request DTOs into PatientDisease entities and loaded entities into
 * PatientDiseaseForResponse. Each write saves at once, so each call is its own unit of work.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Disease;
using VelraNo.Application.DTOs.Requests.Interests;
using VelraNo.Application.DTOs.Responses.Disease;
using VelraNo.Application.DTOs.Responses.Interests;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services;

public class PatientDiseaseService : IPatientDiseaseService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;

    public PatientDiseaseService(ApplicationDbContext context, IMapper mapper)
    {
        _context = context;
        _mapper = mapper;
    }


    public async Task AddPatientDiseaseAsync(AddPatientDiseaseDto addPatientDiseaseDto)
    {
        Ensure.ArgumentNotNull(addPatientDiseaseDto, nameof(addPatientDiseaseDto));

        // The mapper builds a new entity. Add marks it for insert and SaveChangesAsync writes it.
        var patientDisease = _mapper.Map<PatientDisease>(addPatientDiseaseDto);
        _context.PatientDiseases.Add(patientDisease);
        await _context.SaveChangesAsync();
    }


    public async Task<IEnumerable<PatientDiseaseForResponse>> GetPatientDiseasesAsync(int patientId, int? receptionId)
    {
        // Diseases and its Parent are loaded eagerly so the mapping to the response has them
        // without further queries. The query is only composed here and runs at ToListAsync.
        var patientDiseaseQuery = _context.PatientDiseases
            .Include(x => x.Diseases).Include(x => x.Diseases)
            .ThenInclude(x => x.Parent)
            .Where(x => x.PatientId == patientId);

        // With no reception id, every disease row of the patient is returned across all
        // receptions. With one, only that reception's rows are returned.
        if (receptionId.HasValue)
        {
            patientDiseaseQuery = patientDiseaseQuery.Where(x => x.ReceptionId == receptionId);
        }

        var diseases = await patientDiseaseQuery.ToListAsync();

        return _mapper.Map<IEnumerable<PatientDiseaseForResponse>>(diseases);
    }

    public async Task DeletePatientDiseaseAsync(int id)
    {
        // FindAsync looks up by primary key, checking entities the context already tracks before
        // querying the database. A missing id throws BadRequestException.
        var findPatientDisease = await _context.PatientDiseases.FindAsync(id);
        if (findPatientDisease == null)
            throw new BadRequestException("اطلاعات بیماری خاص یافت نشد");

        _context.PatientDiseases.Remove(findPatientDisease);
        await _context.SaveChangesAsync();
    }
}
