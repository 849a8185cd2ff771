/*
 * Manages State records through the EF Core context. It creates and edits them, lists them with an
 * optional name filter, fetches a single one, and deletes them. Create and update first confirm
 * that the referenced organization exists. Delete refuses while the state still has banks or
 * cities attached. Every rejected case throws BadRequestException, and each write method commits
 * its own changes with a single SaveChangesAsync call.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.State;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.Exceptions;
using VelraNo.Persistence.DataContext;
using VelraNo.Application.Helpers;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;
using VelraNo.Domain.Entities;

namespace VelraNo.Infrastructure.Services;

public class StateService : IStateService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;

    public StateService(ApplicationDbContext context, IMapper mapper)
    {
        _context = context;
        _mapper = mapper;
    }

    #region CRUD

    public async Task<State> AddAsync(CreateStateDto createStateDto)
    {
        Ensure.ArgumentNotNull(createStateDto, nameof(createStateDto));

        // Rejects an unknown OrganizationId before anything is added to the context, so an invalid
        // reference never reaches SaveChangesAsync.
        if (!await _context.Organizations.AnyAsync(x => x.Id == createStateDto.OrganizationId))
        {
            throw new BadRequestException("کد ارگان وارد شده صحیح نمی باشد");
        }

        State state = new State()
        {
            Name = createStateDto.Name,
            OrganizationId = createStateDto.OrganizationId
        };
        await _context.States.AddAsync(state);
        await _context.SaveChangesAsync();

        // The returned entity is the tracked instance, so any database-generated key is filled in
        // by SaveChangesAsync before it is returned.
        return state;
    }

    public async Task UpdateAsync(EditStateDto editState)
    {
        Ensure.ArgumentNotNull(editState, nameof(editState));

        // Organization is validated before the state is looked up, so a request with both a bad
        // organization and a bad Id reports the organization error.
        if (!await _context.Organizations.AnyAsync(x => x.Id == editState.OrganizationId))
        {
            throw new BadRequestException("کد ارگان وارد شده صحیح نمی باشد");
        }

        // FindAsync returns an already tracked instance if the context has one; otherwise it
        // queries by primary key.
        State? state = await _context.States.FindAsync(editState.Id);
        if (state == null)
        {
            throw new BadRequestException("اطلاعات استان یافت نشد");
        }

        // No Update call is needed because the entity is tracked; change tracking detects these
        // assignments when SaveChangesAsync runs.
        state.Name = editState.Name;
        state.OrganizationId = editState.OrganizationId;
        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<StateListForResponse>> GetStatesAsync(string name)
    {
        var query = _context.States.AsQueryable();

        // A null, empty or whitespace-only name skips filtering and returns every state.
        if (!string.IsNullOrWhiteSpace(name))
        {
            query = query.Where(x => x.Name.Contains(name));
        }

        // The projection reads Organization.Name inside the query, so EF Core joins the
        // organization in SQL without an Include.
        return await query.Select(x => new StateListForResponse()
        {
            Id = x.Id,
            Name = x.Name,
            OrganizationId = x.OrganizationId,
            OrganizationName = x.Organization.Name
        }).AsNoTracking().ToListAsync();
    }
    public async Task<StateListForResponse> GetStateAsync(int id)
    {
        // Include is required here because Organization.Name is read after materialization rather
        // than inside a projection.
        var result = await _context.States.Include(x => x.Organization)
                                            .FirstOrDefaultAsync(x => x.Id == id);
        if (result == null)
        {
            throw new BadRequestException("اطلاعات استان یافت نشد");
        }
        return new StateListForResponse()
        {
            Id = result.Id,
            Name = result.Name,
            OrganizationId = result.OrganizationId,
            OrganizationName = result.Organization.Name
        };
    }

    public async Task DeleteAsync(int id)
    {
        // Both collections are loaded so the dependency check below can run in memory on the
        // loaded entity.
        var state = await _context.States
               .Include(x => x.Banks)
               .Include(x => x.Cities)
               .FirstOrDefaultAsync(x => x.Id == id);

        if (state == null)
        {
            throw new BadRequestException("اطلاعات استان یافت نشد");
        }

        // A state is removed only when it has no banks and no cities; otherwise nothing is deleted
        // and SaveChangesAsync is never reached.
        if (!state.Banks.Any() && !state.Cities.Any())
        {
            _context.States.Remove(state);
        }
        else
        {
            throw new BadRequestException("اطلاعات  این استان در برنامه استفاده شده است و قابل حذف نمی باشد");
        }

        await _context.SaveChangesAsync();
    }

    #endregion

}
