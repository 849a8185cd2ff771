/*
 * Stores and reads a patient's general health answers per visit, one row per answered attribute,
 * keyed by patient, DoneServiceId and an optional category, and restricted to the current center
 * via FilterCenter. The two readers build the same query ordered by attribute Order, and the
 * full-data variant also turns selected option ids into option names. UpdateAsync replaces the
 * whole answer set of a category for one patient and visit inside a database transaction.
 * GetPatientHealthInfoListAsync lists the distinct categories a patient has answers in.
 */
using System.Data;
using AutoMapper;
using AutoMapper.Execution;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoneService;
using VelraNo.Application.DTOs.Requests.GeneralHealthInfo;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public class GeneralHealthInfoService : IGeneralHealthInfoService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    private readonly ICenterService _centerService;


    public GeneralHealthInfoService(ApplicationDbContext context, IMapper mapper,
        ICenterService centerService)
    {
        _context = context;
        _mapper = mapper;
        _centerService = centerService;
    }

    public async Task<List<GeneralHealthInfoBodyResponse>> GetAsync(GetGeneralHealthInfoParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerInfo = _centerService.GetCenterId();
        // Selects the rows of one patient and one visit, sorted by the attribute's Order. The
        // Include loads Attribute so the mapper can read it after the query has run.
        var infoQuery = _context.GeneralHealthInformation.FilterCenter(centerInfo).AsNoTracking()
            .Include(x => x.Attribute)
            .Where(x => x.PatientId == request.PatientId && x.DoneServiceId == request.DoneServiceId)
            .OrderBy(x => x.Attribute.Order)
            .AsQueryable();

        // Without CategoryId, every category of that visit is returned. With it, for example
        // CategoryId 3, only rows whose GeneralHealthInfoCategoryId is 3 remain.
        if (request.CategoryId.HasValue)
        {
            infoQuery = infoQuery.Where(x => x.GeneralHealthInfoCategoryId == request.CategoryId);
        }

        var preresult = await infoQuery.ToListAsync();
        return _mapper.Map<List<GeneralHealthInfoBodyResponse>>(preresult);
    }

    public async Task<List<GeneralHealthInfoBodyFullDataResponse>> GetFullDataAsync(GetGeneralHealthInfoParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerInfo = _centerService.GetCenterId();
        var infoQuery = _context.GeneralHealthInformation.FilterCenter(centerInfo).AsNoTracking()
            .Include(x => x.Attribute)
            .Where(x => x.PatientId == request.PatientId && x.DoneServiceId == request.DoneServiceId)
            .OrderBy(x => x.Attribute.Order)
            .AsQueryable();

        if (request.CategoryId.HasValue)
        {
            infoQuery = infoQuery.Where(x => x.GeneralHealthInfoCategoryId == request.CategoryId);
        }

        var preresult = await infoQuery.ToListAsync();
        var result = _mapper.Map<List<GeneralHealthInfoBodyFullDataResponse>>(preresult);
        // Each result item triggers its own synchronous attribute query to get the Options list
        // used to resolve names.
        foreach (var item in result)
        {
            var attribute = _context.GeneralHealthInfoAttributes.FirstOrDefault(x => x.Id == item.AttributeId);
            var list = attribute.Options;
            List<string> lstname = new List<string>();
            // MultipleSelectedOptionNames is set only when ids are present. For example, ids [4,
            // 9] where only 4 is still an option yield one name, while a null or empty id array
            // leaves the mapped value as it is.
            if (item.MultipleSelectedOptionIds != null && item.MultipleSelectedOptionIds.Length > 0)
            {
                foreach (var it in item.MultipleSelectedOptionIds)
                {
                    // An id that is no longer among the attribute's options is skipped.
                    var name = list.FirstOrDefault(x => x.Id == it)?.Name;
                    if (name != null) lstname.Add(name);
                }
                item.MultipleSelectedOptionNames = lstname.ToArray();
            }
        }
        return result;
    }

    public async Task UpdateAsync(GeneralHealthInfoDto generalHealthInfoDto)
    {
        Ensure.ArgumentNotNull(generalHealthInfoDto, nameof(generalHealthInfoDto));
        // The patient check runs only when PatientId is given, and AllAsync returning true means
        // no patient has that id.
        if (generalHealthInfoDto.PatientId.HasValue)
        {
            var isValidadatePatient =
                await _context.Patients.AllAsync(x => x.Id != generalHealthInfoDto.PatientId);
            if (isValidadatePatient)
            {
                throw new BadRequestException("اطلاعات بیمار یافت نشد");
            }
        }

        var centerInfo = _centerService.GetCenterId();
        //get center attribute ids
        var centerAttributes = await _context.GeneralHealthInfoAttributes
            .FilterCenter(centerInfo)
            .Select(x => x.Id)
            .ToListAsync();

        // Every submitted AttributeId must belong to an attribute of this center. A null Values
        // list passes, because the null-conditional result is not true.
        if (generalHealthInfoDto.Values?.Any(v => !centerAttributes.Any(a => a == v.AttributeId)) == true)
        {
            throw new BadRequestException("کد های شرح حال وارد شده صحیح نمی باشد");
        }

        // Replace semantics: all answers of this category, patient and visit are deleted right
        // away with ExecuteDeleteAsync, outside SaveChangesAsync.
        await using var transaction = await _context.Database.BeginTransactionAsync();
        // The delete matches on category, patient and visit together, so answers in other
        // categories of the same visit are kept.
        await _context.GeneralHealthInformation.FilterCenter(centerInfo)
            .Where(x =>
                x.GeneralHealthInfoCategoryId == generalHealthInfoDto.CategoryId &&
                x.PatientId == generalHealthInfoDto.PatientId &&
                x.DoneServiceId == generalHealthInfoDto.DoneServiceId)
            .ExecuteDeleteAsync();

        // An empty or null Values list just clears the set: the delete is committed and nothing is
        // inserted.
        if (generalHealthInfoDto.Values?.Any() != true)
        {
            await transaction.CommitAsync();
            return;
        }

        // Keys and center come from the request envelope rather than from each value, so all new
        // rows share the deleted rows' category, patient and visit.
        var data = _mapper.Map<List<GeneralHealthInformation>>(generalHealthInfoDto.Values);
        data.ForEach(x =>
        {
            x.GeneralHealthInfoCategoryId = generalHealthInfoDto.CategoryId;
            x.DoneServiceId = generalHealthInfoDto.DoneServiceId;
            x.PatientId = generalHealthInfoDto.PatientId;
            x.SetCenter(centerInfo);
        });
        _context.GeneralHealthInformation.AddRange(data);
        await _context.SaveChangesAsync();
        // Committing after SaveChangesAsync keeps the delete and the insert atomic. If saving
        // throws, the transaction is disposed uncommitted and the deletion is rolled back.
        await transaction.CommitAsync();
    }

    public async Task<List<SelectListItemDto>> GetPatientHealthInfoListAsync(int patientId)
    {
        var centerInfo = _centerService.GetCenterId();
        // Lists the categories the patient has any answers in, across all visits. Distinct
        // collapses the many answer rows of a category into one Id and Title pair, and .Value is
        // reached only for rows the Where kept, which have a category.
        return await _context.GeneralHealthInformation.FilterCenter(centerInfo).AsNoTracking()
            .Include(x => x.Attribute)
            .Where(x => x.PatientId == patientId && x.GeneralHealthInfoCategoryId != null)
            .OrderBy(x => x.Attribute.Order)
            .Select(x => new SelectListItemDto()
            {
                Id = x.GeneralHealthInfoCategoryId.Value,
                Title = x.GeneralHealthInfoCategory.Name
            })
            .Distinct()
            .ToListAsync();
    }
}
