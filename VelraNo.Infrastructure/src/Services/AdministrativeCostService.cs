/*
 * Stores, edits, lists, fetches and deletes administrative cost records through the EF Core
 * context, with AutoMapper converting between request DTOs, entities and response DTOs. Each write
 * method saves its own changes. Lookups by id throw BadRequestException when no row matches.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.AdministrativeCost;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services;

public class AdministrativeCostService : IAdministrativeCostService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;

    public AdministrativeCostService(ApplicationDbContext context, IMapper mapper)
    {
        _context = context;
        _mapper = mapper;
    }

    /// <summary>
    /// Mapped entity is added and saved inside an explicit transaction; if SaveChangesAsync throws,
    /// the transaction is disposed without commit and the returned entity is never reached.
    /// </summary>
    public async Task<AdministrativeCost> AddAdministrativeCostAsync(AddAdministrativeCostDto addAdministrativeCostDto)
    {
        Ensure.ArgumentNotNull(addAdministrativeCostDto, nameof(addAdministrativeCostDto));

        await using var transaction = await _context.Database.BeginTransactionAsync();

        var data = _mapper.Map<AdministrativeCost>(addAdministrativeCostDto);
        await _context.AdministrativeCosts.AddAsync(data);
        await _context.SaveChangesAsync();

        // Commit comes after the save, so the generated key is already set on data when it is
        // returned.
        await transaction.CommitAsync();

        return data;
    }

    public async Task UpdateAdministrativeCostAsync(EditAdministrativeCostDto editAdministrativeCostDto)
    {
        Ensure.ArgumentNotNull(editAdministrativeCostDto, nameof(editAdministrativeCostDto));

        // FindAsync returns a tracked entity, so the later Map copies DTO values onto it and
        // SaveChangesAsync writes only the properties that changed.
        var entity = await _context.AdministrativeCosts.FindAsync(editAdministrativeCostDto.Id);

        if (entity is null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        _mapper.Map(editAdministrativeCostDto, entity);

        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<AdministrativeCostDto>> GetAdministrativeCostsAsync(GetAdministrativeCostDto dto)
    {
        // Rows are always scoped to the caller's office and clinic. A null OfficeId or ClinicId in
        // the DTO matches only rows whose value is also null.
        var query = _context.AdministrativeCosts
            .AsQueryable()
            .Where(x => x.OfficeId == dto.OfficeId && x.ClinicId == dto.ClinicId);

        // Name is optional; when given, it keeps titles containing it, e.g. "rent" matches "Office
        // rent".
        if (!string.IsNullOrEmpty(dto.Name))
            query = query.Where(c => c.Title.Contains(dto.Name));  

        var result = _mapper.Map<IEnumerable<AdministrativeCostDto>>(await query.AsNoTracking().ToListAsync());

        return result;
    }

    public async Task<AdministrativeCostDto> GetAdministrativeCostByIdAsync(int id)
    {
        var entity = await _context.AdministrativeCosts.FindAsync(id);
        if (entity is null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        return _mapper.Map<AdministrativeCostDto>(entity);
    }

    public async Task DeleteAdministrativeCostAsync(int id)
    {
        // Unlike the other lookups this queries the database directly, then removes the entity and
        // saves immediately.
        var entity = await _context.AdministrativeCosts.FirstOrDefaultAsync(x => x.Id == id);
        if (entity is null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        _context.AdministrativeCosts.Remove(entity);
        await _context.SaveChangesAsync();
    }

}
