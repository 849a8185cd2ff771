/*
 * Adds, queries and deletes SalamatDrugsRepository rows. Each write maps or finds the entity and
 * saves right away. A missing id on removal raises BadRequestException.
 */
using AutoMapper;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorReasonForReference;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Application.Helpers;
using VelraNo.Application.Exceptions;

namespace VelraNo.Infrastructure.Services;

public class DrugRepoService : IDrugRepoService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;

    public DrugRepoService(ApplicationDbContext context, IMapper mapper)
    {
        _context = context;
        _mapper = mapper;
    }

    public async Task<int> AddSalamatDrugAsync(SalamatDrugRepoDto salamatDrugDto)
    {
        Ensure.ArgumentNotNull(salamatDrugDto, nameof(salamatDrugDto));
        // AutoMapper builds a new entity from the DTO.
        var data = _mapper.Map<SalamatDrugsRepository>(salamatDrugDto);
        await _context.SalamatDrugsRepository.AddAsync(data);
        await _context.SaveChangesAsync();
        // The generated Id is filled in only after SaveChangesAsync, which is why the save comes
        // before the return. DrugInterferenceService links the pair with these returned ids.
        return data.Id;
    }

    /// <summary>
    /// Returns an unexecuted, change-tracked query, so callers can add filters before it runs
    /// against the database.
    /// </summary>
    public IQueryable<SalamatDrugsRepository> GetSalamatDrugs()
    {
        return _context.SalamatDrugsRepository.AsQueryable();
    }


    public async Task RemoveSalamatDrugAsync(int id)
    {
        var data = await _context.SalamatDrugsRepository.FindAsync(id);
        if (data == null)
        {
            throw new BadRequestException("اطلاعات دارو یافت نشد");
        }

        _context.SalamatDrugsRepository.Remove(data);
        await _context.SaveChangesAsync();
    }
}
