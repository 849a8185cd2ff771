/*
 * Adds, lists and removes a patient's interest records via ApplicationDbContext and AutoMapper,
 * saving after each write. Listing narrows by patient and, when given, by interest title text and
 * by reception.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Interests;
using VelraNo.Application.DTOs.Responses.Interests;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services;

public class PatientInterestsService : IPatientInterestsService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;

    public PatientInterestsService(ApplicationDbContext context, IMapper mapper)
    {
        _context = context;
        _mapper = mapper;
    }


    public async Task AddAsync(AddPatientInterestDto addPatientInterestDto)
    {
        Ensure.ArgumentNotNull(addPatientInterestDto, nameof(addPatientInterestDto));
        // The mapped DTO becomes a new entity. AddAsync marks it for insert and SaveChangesAsync
        // writes it.
        var findInterests = _mapper.Map<PatientInterests>(addPatientInterestDto);
        await _context.PatientInterests.AddAsync(findInterests);
        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<GetPatientInterestResponse>> GetAsync(int patientId, string name, int? receptionId)
    {
        // Interests is included so the mapper can read each interest's details. The filters below
        // are added only when their argument is present.
        var interestsQuery = _context.PatientInterests.Include(x => x.Interests).Where(x => x.PatientId == patientId);
        // A null, empty or whitespace name applies no title filter. Otherwise, rows whose interest
        // title contains the text are kept.
        if (!string.IsNullOrWhiteSpace(name))
            interestsQuery = interestsQuery.Where(x => x.Interests.Title.Contains(name));

        if (receptionId.HasValue)
            interestsQuery = interestsQuery.Where(x => x.ReceptionId == receptionId.Value);


        // AsNoTracking is used because the rows are only mapped and returned, not changed.
        var interests = await interestsQuery.AsNoTracking().ToListAsync();

        return _mapper.Map<IEnumerable<GetPatientInterestResponse>>(interests);
    }

    public async Task DeleteAsync(int id)
    {
        // FindAsync looks up by primary key. A missing id throws BadRequestException.
        var findInterest = await _context.PatientInterests.FindAsync(id);
        if (findInterest == null)
            throw new BadRequestException("اطلاعات علایق خاص یافت نشد");

        _context.PatientInterests.Remove(findInterest);
        await _context.SaveChangesAsync();
    }
}
