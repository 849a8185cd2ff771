/*
 * Stores and removes records in two parallel tables, Tamin and Salamat, with the same three
 * operations for each. Adds map the DTO onto an entity, insert it, save at once and return the new
 * key. Reads hand back an unexecuted query, and removals look the row up by primary key and delete
 * it, with no center scoping on any call.
 */
using AutoMapper;
using VelraNo.Application.Contracts.Services.Common;

namespace VelraNo.Infrastructure.Services;

public class ParaClinicRepoService(ApplicationDbContext context, IMapper mapper) : IParaClinicRepoService, IScopedDependency
{
    private readonly ApplicationDbContext _context = context;
    private readonly IMapper _mapper = mapper;

    #region Tamin

    /// <summary>
    /// A null DTO is rejected before mapping; data.Id holds the key assigned during
    /// SaveChangesAsync, so it is read only after the save.
    /// </summary>
    public async Task<int> AddTaminParaClinicAsync(TaminParaClinicRepoDto taminParaClinicDto)
    {
        Ensure.ArgumentNotNull(taminParaClinicDto, nameof(taminParaClinicDto));

        var data = _mapper.Map<TaminParaClinicRepository>(taminParaClinicDto);

        await _context.TaminParaClinicRepository.AddAsync(data);
        await _context.SaveChangesAsync();

        return data.Id;
    }

    /// <summary>
    /// Nothing runs here: the caller adds filters, ordering or paging and executes the query, and
    /// the results are change-tracked.
    /// </summary>
    public IQueryable<TaminParaClinicRepository> GetTaminPraClinics()
    {
        return _context.TaminParaClinicRepository.AsQueryable();
    }

    public async Task RemoveTaminParaClinicAsync(int id)
    {
        // FindAsync matches on primary key only, and an unknown id ends in BadRequestException
        // rather than a silent no-op.
        var data = await _context.TaminParaClinicRepository.FindAsync(id);
        if (data is null)
            throw new BadRequestException("اطلاعات پاراکلینیک یافت نشد");

        _context.TaminParaClinicRepository.Remove(data);
        await _context.SaveChangesAsync();
    }

    #endregion Tamin

    #region Salamat

    public async Task<int> AddSalamatParaClinicAsync(SalamatParaClinicRepoDto salamatParaClinicDto)
    {
        Ensure.ArgumentNotNull(salamatParaClinicDto, nameof(salamatParaClinicDto));

        var data = _mapper.Map<SalamatParaClinicRepository>(salamatParaClinicDto);

        await _context.SalamatParaClinicRepository.AddAsync(data);
        await _context.SaveChangesAsync();

        return data.Id;
    }

    public IQueryable<SalamatParaClinicRepository> GetSalamatPraClinics()
    {
        return _context.SalamatParaClinicRepository.AsQueryable();
    }

    public async Task RemoveSalamatParaClinicAsync(int id)
    {
        var data = await _context.SalamatParaClinicRepository.FindAsync(id);
        if (data is null)
            throw new BadRequestException("اطلاعات پاراکلینیک یافت نشد");

        _context.SalamatParaClinicRepository.Remove(data);
        await _context.SaveChangesAsync();
    }

    #endregion Salamat
}
