/*
 * Searches two para-clinic tables and returns one page of mapped responses. Each method starts
 * from a no-tracking query sorted in descending name order and narrows it with Contains filters
 * taken from the parameters. It then hands the composed query to ToPagedList with the mapper
 * configuration and the page number and size. A non-blank MagicParameter replaces the per-field
 * filters with a single OR match across several columns, while the type filter applies either way.
 * The query only runs inside ToPagedList, and calls share nothing but the injected context and
 * mapper.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Responses.ParaClinics;
using VelraNo.Persistence.DataContext;
using VelraNo.Application.Helpers;
using VelraNo.Services.Responses.PagedList;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Extensions;

namespace VelraNo.Infrastructure.Services;

public class ParaClinicsService : IParaClinicsService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;

    public ParaClinicsService(ApplicationDbContext context, IMapper mapper)
    {
        _context = context;
        _mapper = mapper;
    }

    public async Task<PagedList<ParaClinicsResponse>> GetAsync(SearchParaClinicsParameters parameters)
    {
        Ensure.ArgumentNotNull(parameters,nameof(parameters));

        // Results come back in reverse name order (for example "Zeta" before "Alpha").
        // AsNoTracking fits because rows here are only read and mapped, never changed.
        var paraClinics = _context.ParaClinics.OrderByDescending(d => d.Name)
            .AsNoTracking()
            .AsQueryable();

        // This filter sits outside the branch below, so it narrows results whether or not
        // MagicParameter is used.
        if (!string.IsNullOrWhiteSpace(parameters.ServiceType))
        {
            paraClinics = paraClinics.Where(x => x.ServiceType.Contains(parameters.ServiceType));
        }

        // A non-blank MagicParameter acts as a free-text search: a row matches if the term appears
        // in any of five columns, and the separate Name, SearchClause, NationalCode, Description
        // and Symbol parameters are ignored. Only Name and SearchClause are lowercased on both
        // sides, so "abc" finds "ABC Lab" there. The other columns use plain Contains.
        if (!string.IsNullOrWhiteSpace(parameters.MagicParameter))
        {
            paraClinics = paraClinics.Where(x => x.Name.ToLower().Contains(parameters.MagicParameter.ToLower()) ||
                                                 x.SearchClause.ToLower().Contains(parameters.MagicParameter.ToLower()) ||
                                                 x.NationalCode.Contains(parameters.MagicParameter) ||
                                                 x.Description.Contains(parameters.MagicParameter) ||
                                                 x.Symbol.Contains(parameters.MagicParameter));
        }
        else
        {
            // Without MagicParameter, each non-blank field adds its own Where, and chained Where
            // calls combine with AND, so a row must match every supplied field.
            if (!string.IsNullOrWhiteSpace(parameters.Name))
            {
                paraClinics = paraClinics.Where(x => x.Name.ToLower()
                    .Contains(parameters.Name.ToLower()));
            }

            if (!string.IsNullOrWhiteSpace(parameters.SearchClause))
            {
                paraClinics = paraClinics.Where(x => x.SearchClause.ToLower()
                    .Contains(parameters.SearchClause.ToLower()));
            }

            if (!string.IsNullOrWhiteSpace(parameters.NationalCode))
            {
                paraClinics = paraClinics.Where(x => x.NationalCode.Contains(parameters.NationalCode));
            }

            if (!string.IsNullOrWhiteSpace(parameters.Description))
            {
                paraClinics = paraClinics.Where(x => x.Description.Contains(parameters.Description));
            }

            if (!string.IsNullOrWhiteSpace(parameters.ServiceType))
            {
                paraClinics = paraClinics.Where(x => x.ServiceType.Contains(parameters.ServiceType));
            }

            if (!string.IsNullOrWhiteSpace(parameters.Symbol))
            {
                paraClinics = paraClinics.Where(x => x.Symbol.Contains(parameters.Symbol));
            }
        }

        // The query has not run yet. ToPagedList receives the filtered, ordered query with the
        // mapper configuration and returns the requested page of ParaClinicsResponse items.
        return await paraClinics.ToPagedList<Domain.Entities.ParaClinics, ParaClinicsResponse>(_mapper.ConfigurationProvider, parameters.PageNumber, parameters.PageSize);
    }

    /// <summary>
    /// Follows the same pattern as GetAsync over TaminParaClinics, ordered in descending SrvName
    /// order, with SrvType as the filter that applies in both branches.
    /// </summary>
    public async Task<PagedList<TaminParaClinicsResponse>> GetTaminParaClinicsAsync(
        SearchTaminParaClinicsParams parameters)
    {
        Ensure.ArgumentNotNull(parameters,nameof(parameters));

        var taminParaClinics = _context.TaminParaClinics.OrderByDescending(d => d.SrvName)
            .AsNoTracking()
            .AsQueryable();

        if (!string.IsNullOrWhiteSpace(parameters.SrvType))
        {
            taminParaClinics = taminParaClinics.Where(x => x.SrvType.Contains(parameters.SrvType));
        }

        // Here the free-text term matches SrvName ignoring case, or SrvCode and WsSrvCode as plain
        // substrings, and it replaces the three per-field filters.
        if (!string.IsNullOrWhiteSpace(parameters.MagicParameter))
        {
            taminParaClinics = taminParaClinics.Where(x => x.SrvName.ToLower().Contains(parameters.MagicParameter.ToLower()) ||
                                                 x.SrvCode.Contains(parameters.MagicParameter) ||
                                                 x.WsSrvCode.Contains(parameters.MagicParameter));
        }
        else
        {
            if (!string.IsNullOrWhiteSpace(parameters.SrvName))
            {
                taminParaClinics = taminParaClinics.Where(x => x.SrvName.ToLower()
                    .Contains(parameters.SrvName.ToLower()));
            }

            // Unlike the free-text branch, this SrvCode filter lowercases both sides, so it
            // ignores case.
            if (!string.IsNullOrWhiteSpace(parameters.SrvCode))
            {
                taminParaClinics = taminParaClinics.Where(x => x.SrvCode.ToLower()
                    .Contains(parameters.SrvCode.ToLower()));
            }

            if (!string.IsNullOrWhiteSpace(parameters.WsSrvCode))
            {
                taminParaClinics = taminParaClinics.Where(x => x.WsSrvCode.Contains(parameters.WsSrvCode));
            }
        }

        return await taminParaClinics.ToPagedList<Domain.Entities.TaminParaClinic, TaminParaClinicsResponse>(_mapper.ConfigurationProvider, parameters.PageNumber, parameters.PageSize);
    }
}
