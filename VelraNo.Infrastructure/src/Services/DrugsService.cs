/*
 * Searches the drug table and returns one page of GetDrugsResponse items, picking a filtering path
 * by which search parameters are filled in. A free-text term takes precedence: it may first be
 * translated between Persian and English through LanguageHelper, and is then matched against the
 * name and code columns. Otherwise an optional format filter is combined with comment and
 * drug-code filters. The drug code is probed against generic codes first and then ERX codes, which
 * decides both the column filtered on and the field each page is deduplicated by. Matching rows
 * are paged by ToPagedList using the AutoMapper configuration.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Responses.Drugs;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Persistence.DataContext;
using System.Text;

namespace VelraNo.Infrastructure.Services
{
    /// <summary>
    /// Holds no state beyond the injected context and mapper; the mapper is used only for its
    /// configuration, which ToPagedList uses to project entities into responses.
    /// </summary>
    public class DrugsService : IDrugsService, IScopedDependency
    {
        private readonly ApplicationDbContext _context;
        private readonly IMapper _mapper;

        public DrugsService(ApplicationDbContext context, IMapper mapper)
        {
            _context = context;
            _mapper = mapper;
        }

        /// <summary>
        /// Ensure rejects a null parameters object. A translated term is written back into
        /// parameters.MagicParameter, so the caller sees the changed value after the call.
        /// </summary>
        public async Task<VelraNo.Services.Responses.PagedList.PagedList<GetDrugsResponse>> GetDrugsAsync(SearchDrugsParamters parameters)
        {
            Ensure.ArgumentNotNull(parameters, nameof(parameters));

            // Ordering is set before any filter and later Where calls keep it, so every paged path
            // returns drugs in descending FullName order.
            var query = _context
                .Drugs
                .AsNoTracking()
                .OrderByDescending(d => d.FullName)
                .AsQueryable();

            if (!string.IsNullOrWhiteSpace(parameters.MagicParameter))
            {
                // Keeps the term as typed for the StartsWith test below; the other tests use the
                // possibly translated term.
                var orgParameter = parameters.MagicParameter;
                // The term is upper-cased and searched for inside the dictionary words. For
                // example, "asp" becomes "ASP", and if any stored word contains "ASP" no
                // translation happens.
                if (!await _context.EncyclopediaOfDrugWords.AnyAsync(x => x.Word.Contains(parameters.MagicParameter.ToUpper())))
                {
                    // Round-trips the term through the Latin-1 encoding; if the text changes, it
                    // holds characters that encoding cannot represent, so it is treated as Persian
                    // and translated to English, otherwise translated to Persian.
                    if (Encoding.Latin1.GetString(Encoding.Latin1.GetBytes(parameters.MagicParameter)) != parameters.MagicParameter)
                    {
                        parameters.MagicParameter = LanguageHelper.GetEnglishWord(parameters.MagicParameter);
                    }
                    else
                    {
                        parameters.MagicParameter = LanguageHelper.GetPersianWord(parameters.MagicParameter);
                    }
                }
                // A drug matches when any one test holds: its lower-cased name starts with the
                // original term or contains the lower-cased current term, or IRC, ERX or
                // GenericCode contains the current term with its casing unchanged. When a term is
                // given, the whole else branch below, format filter included, is skipped.
                query = query.Where(x =>
                    x.FullName.ToLower().StartsWith(orgParameter)
                    || x.FullName.ToLower().Contains(parameters.MagicParameter.ToLower())
                    || x.IRC.Contains(parameters.MagicParameter)
                    || x.ERX.Contains(parameters.MagicParameter)
                    || x.GenericCode.Contains(parameters.MagicParameter)
                    );
            }

            else
            {
                if (parameters.Format != null)
                {
                    // Compares the lower-cased text forms of both formats rather than the values
                    // themselves.
                    query = query.Where(x => x.Format.ToString().ToLower().Equals(parameters.Format.ToString().ToLower()));
                }

                // If additional parameters are provided, apply extra filtering logic
                if (!string.IsNullOrWhiteSpace(parameters.Comment) && !string.IsNullOrWhiteSpace(parameters.DrugCode))
                {
                    query = query.Where(x => x.Comment.ToLower().Contains(parameters.Comment.ToLower()));
                    var isGeneric = false;
                    // The code is checked against all drugs, not just the filtered query; ERX is
                    // tried only when no drug has it as a GenericCode. If neither matches, only
                    // the comment and format filters remain, and the page is still deduplicated by
                    // ERX.
                    if (await _context.Drugs.AnyAsync(x => x.GenericCode == parameters.DrugCode))
                    {
                        isGeneric = true;
                        query = query.Where(x => x.GenericCode == parameters.DrugCode);
                    }
                    else
                    {
                        if (await _context.Drugs.AnyAsync(x => x.ERX == parameters.DrugCode))
                        {
                            query = query.Where(x => x.ERX == parameters.DrugCode);
                        }
                    }

                    if (isGeneric)
                    {
                        var genericResult = await query
                            .ToPagedList<Domain.Entities.Drugs, GetDrugsResponse>(_mapper.ConfigurationProvider, parameters.PageNumber, parameters.PageSize);
                        // Deduplication runs on the page already fetched, so a page can hold fewer
                        // than PageSize items; for example, ten rows sharing two generic codes
                        // become two items.
                        genericResult.List = genericResult.List.DistinctBy(x => x.GenericCode).ToList();
                        return genericResult;
                    }

                    var erxResult = await query
                        .ToPagedList<Domain.Entities.Drugs, GetDrugsResponse>(_mapper.ConfigurationProvider, parameters.PageNumber, parameters.PageSize);
                    erxResult.List = erxResult.List.DistinctBy(x => x.ERX).ToList();
                    return erxResult;
                }
                else if (!string.IsNullOrWhiteSpace(parameters.Comment))
                {
                    query = query.Where(x => x.Comment.ToLower().Contains(parameters.Comment.ToLower()));
                    var commentResult = await query
                        .ToPagedList<Domain.Entities.Drugs, GetDrugsResponse>(_mapper.ConfigurationProvider, parameters.PageNumber, parameters.PageSize);
                    commentResult.List = commentResult.List.DistinctBy(x => x.ERX).ToList();
                    return commentResult;
                }
                else if (!string.IsNullOrWhiteSpace(parameters.DrugCode))
                {
                    // Unlike the combined branch above, a code found in neither column here yields
                    // an empty result instead of a page without a code filter.
                    var isGeneric = false;
                    var isErx = false;
                    if (await _context.Drugs.AnyAsync(x => x.GenericCode == parameters.DrugCode))
                    {
                        isGeneric = true;
                        query = query.Where(x => x.GenericCode == parameters.DrugCode);
                    }
                    else
                    {
                        if (await _context.Drugs.AnyAsync(x => x.ERX == parameters.DrugCode))
                        {
                            isErx = true;
                            query = query.Where(x => x.ERX == parameters.DrugCode);
                        }
                    }

                    if (isGeneric)
                    {
                        var genericResult = await query
                            .ToPagedList<Domain.Entities.Drugs, GetDrugsResponse>(_mapper.ConfigurationProvider, parameters.PageNumber, parameters.PageSize);
                        genericResult.List = genericResult.List.DistinctBy(x => x.GenericCode).ToList();
                        return genericResult;
                    }

                    if (isErx)
                    {
                        var erxResult = await query
                            .ToPagedList<Domain.Entities.Drugs, GetDrugsResponse>(_mapper.ConfigurationProvider, parameters.PageNumber, parameters.PageSize);
                        erxResult.List = erxResult.List.DistinctBy(x => x.ERX).ToList();
                        return erxResult;
                    }

                    // Returns an empty list with default pagination, and no page query is run.
                    return new VelraNo.Services.Responses.PagedList.PagedList<GetDrugsResponse>()
                    {
                        List = Enumerable.Empty<GetDrugsResponse>().ToList(),
                        Pagination = new(),
                    };
                }
            }

            // Return a paginated list of drugs based on the query
            return await query.ToPagedList<Domain.Entities.Drugs, GetDrugsResponse>(
                        _mapper.ConfigurationProvider, parameters.PageNumber, parameters.PageSize);
        }
    }
}
