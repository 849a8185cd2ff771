/*
 * Stores and reads laboratory norm values for one service detail and lab kit pair, scoped to the
 * caller's center from ICenterService. UpdateAsync first checks the referenced service detail, kit
 * and labels through ValidateAsync. It then replaces the pair's whole set: existing rows are
 * bulk-deleted and the request's rows inserted, inside one transaction. GetAsync reads the same
 * pair back with each label's title, and GetOperators lists the operator enum for selection lists.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ServiceDetailLabNormValues;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.Laboratory;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public class LabNormValueService : ILabNormValueService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly ICenterService _centerService;
    public LabNormValueService(ApplicationDbContext context, ICenterService centerService)
    {
        _context = context;
        _centerService = centerService;
    }


    public async Task UpdateAsync(UpdateLabNormValueDto request)
    {
        ArgumentNullException.ThrowIfNull(request, nameof(request));
        BaseCenterDto centerInfo = _centerService.GetCenterId();

        // Validation runs before the transaction opens, so a rejected request writes nothing.
        await ValidateAsync(request, centerInfo);

        // ExecuteDeleteAsync runs straight against the database, outside the change tracker, so
        // only this transaction ties the delete to the later insert; if anything throws before
        // CommitAsync, disposing the transaction rolls both back.
        await using var transaction = await _context.Database.BeginTransactionAsync();
        await _context.LabNormValues
            .FilterCenter(centerInfo)
            .Where(x => x.ServiceDetailId == request.ServiceDetailId && x.LabKitId == request.LabKitId)
            .ExecuteDeleteAsync();
        // Every new row takes the pair from the request and the center from the caller, not from
        // the item, so each row lands in the set just cleared. An empty NormValues list leaves the
        // pair with no rows at all.
        var newList = request.NormValues.Select(x =>
        {
            return new LabNormValue()
            {
                LabKitId = request.LabKitId,
                ServiceDetailId = request.ServiceDetailId,
                LabelId = x.LabelId,
                Operator = x.Operator,
                Value = x.Value,
                MinValue = x.MinValue,
                MaxValue = x.MaxValue,
                Age = new LabNormValue.AgeModel()
                {
                    Min = x.Age.Min,
                    Max = x.Age.Max,
                    Value = x.Age.Value
                },
                Gender = x.Gender,
                OfficeId = centerInfo.OfficeId,
                ClinicId = centerInfo.ClinicId,
                Text = x.Text
            };
        });
        _context.LabNormValues.AddRange(newList);
        await _context.SaveChangesAsync();
        await transaction.CommitAsync();

    }
    /// <summary>
    /// EF Core translates equality with a null parameter to IS NULL, so null arguments match rows
    /// whose column is null; for example serviceDetailId 5 and labKitId null return only rows for
    /// service detail 5 that have no kit.
    /// </summary>
    public async Task<IEnumerable<LabNormValueItem>> GetAsync(int? serviceDetailId, int? labKitId)
    {
        var centerInfo = _centerService.GetCenterId();
        return await _context.LabNormValues
             .FilterCenter(centerInfo)
             .Where(x => x.ServiceDetailId == serviceDetailId && x.LabKitId == labKitId)
             .Select(x => new LabNormValueItem()
             {
                 LabelName = x.Label.Title,
                 LabelId = x.LabelId,
                 Operator = x.Operator,
                 Value = x.Value,
                 MinValue = x.MinValue,
                 MaxValue = x.MaxValue,
                 Age = new LabNormValueItem.AgeModel()
                 {
                     Min = x.Age.Min,
                     Max = x.Age.Max,
                     Value = x.Age.Value
                 },
                 Gender = x.Gender,
                 Text = x.Text,
             })
             .ToListAsync();
    }
    /// <summary>
    /// Each enum value becomes one item, with the numeric value as Id and its display name as
    /// Title.
    /// </summary>
    public IEnumerable<SelectListItemDto> GetOperators()
        => Enum.GetValues(typeof(LabNormalValueOperator)).Cast<int>().Select(p => new SelectListItemDto()
        {
            Id = p,
            Title = ((LabNormalValueOperator)p).GetDisplayName()
        }).ToList();

    /// <summary>
    /// Throws BadRequestException on the first failing check; each check is skipped when its input
    /// is null or empty.
    /// </summary>
    private async Task ValidateAsync(UpdateLabNormValueDto request, BaseCenterDto centerInfo)
    {
        if (request.ServiceDetailId is not null)
        {
            // The service detail is loaded without FilterCenter, so an unknown id and one owned by
            // another clinic or office give different errors.
            var serviceDetailsCenterInfo =
                await _context.ServiceDetails.Where(x => x.Id == request.ServiceDetailId)
                    .Select(x => new { x.ClinicId, x.OfficeId })
                    .FirstOrDefaultAsync();
            if (serviceDetailsCenterInfo is null)
                throw new BadRequestException("کد  خدمت صحیح نمی باشد");
            if (serviceDetailsCenterInfo.ClinicId != centerInfo.ClinicId ||
                serviceDetailsCenterInfo.OfficeId != centerInfo.OfficeId)
            {
                throw new BadRequestException(
                    "تنها خدماتی که توسط این مرکز به ثبت رسیده اند قابل ثبت می باشند");
            }
        }
        if (request.LabKitId is not null)
        {
            var labKitExists = await _context.LabKits
                .FilterCenter(centerInfo)
                .AnyAsync(x => x.Id == request.LabKitId);
            if (!labKitExists)
                throw new BadRequestException("کد کیت صحیح نمی باشد");
        }
        // Duplicates are removed before counting, so labels [3, 3, 7] give two ids; if only label
        // 3 exists for this center, the count is 1 and the request is rejected.
        var labelIds = request.NormValues.Select(x => x.LabelId).Distinct().ToList();
        if (labelIds.Count > 0)
        {
            var validLabelCount = await _context.LaboratoryNormLabels
                .FilterCenter(centerInfo)
                .CountAsync(x => labelIds.Contains(x.Id));
            if (validLabelCount != labelIds.Count)
                throw new BadRequestException("کد برچسب صحیح نمی باشد");
        }

    }
}
