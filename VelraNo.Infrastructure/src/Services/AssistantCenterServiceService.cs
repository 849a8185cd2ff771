/*
 * Stores, removes and edits the payment terms that link an assistant to center services within a
 * clinic and office. Each method stages its changes on the injected database context and commits
 * them with a single SaveChangesAsync at the end, so a method that throws before that point writes
 * nothing. A missing CalculationBasisPercent is stored as 100 when adding and when updating.
 */
using AutoMapper;

using Microsoft.EntityFrameworkCore;

using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Assistant;
using VelraNo.Application.DTOs.Responses.Assitant;
using VelraNo.Application.DTOs.Responses.Doctor;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services;

public partial class AssistantCenterServiceService(
    ApplicationDbContext context,
    IMapper mapper,
    ICenterServiceDetailService centerServiceDetailService, ICenterSettingService centerSettingService,
    IMaterialService materialService, ICenterService centerService) : IAssistantCenterServiceService, IScopedDependency
{
    /// <summary>
    /// Shared unit of work for every method below; entities found or added here are tracked until
    /// SaveChangesAsync commits them.
    /// </summary>
    private ApplicationDbContext _context = context;
    private IMapper _mapper = mapper;
    private readonly ICenterServiceDetailService _centerServiceDetailService = centerServiceDetailService;
    private readonly ICenterSettingService _centerSettingService = centerSettingService;
    private readonly IMaterialService _materialService = materialService;
    private readonly ICenterService _centerService = centerService;

    public async Task AddAssistantCenterServiceAsync(AddAssistantCenterServiceDto addAssistantCenterServiceDto)
    {
        // Builds one entity per requested service, each copying the clinic, office and assistant
        // ids from the request. Example: CalculationBasisPercent null becomes 100, while 40 stays
        // 40.
        var assistantCenterServices = addAssistantCenterServiceDto.CenterServices
            .Select(x => new AssistantCenterService
            {
                ClinicId = addAssistantCenterServiceDto.ClinicId,
                OfficeId = addAssistantCenterServiceDto.OfficeId,
                AssistantId = addAssistantCenterServiceDto.AssistantId,
                ServiceDetailId = x.ServiceDetailId,
                PaymentMethod = x.PaymentMethod,
                AssistantFinancialPercent = x.AssistantFinancialPercent,
                AssistantFinancialAmount = x.AssistantFinancialAmount,
                HolidayAssistantFinancialAmount = x.HolidayAssistantFinancialAmount,
                HolidayAssistantFinancialPercent = x.HolidayAssistantFinancialPercent,
                MorningAssistantFinancialPercent = x.MorningAssistantFinancialPercent,
                MorningAssistantFinancialAmount = x.MorningAssistantFinancialAmount,
                EveningAssistantFinancialPercent = x.EveningAssistantFinancialPercent,
                EveningAssistantFinancialAmount = x.EveningAssistantFinancialAmount,
                NightAssistantFinancialPercent = x.NightAssistantFinancialPercent,
                NightAssistantFinancialAmount = x.NightAssistantFinancialAmount,
                CalculationBasisPercent = x.CalculationBasisPercent ?? 100,
            });

        // AddRangeAsync enumerates the lazy Select here, so the entities are created at this point
        // and are written only by the following save.
        await _context.AssistantCenterServices.AddRangeAsync(assistantCenterServices);
        await _context.SaveChangesAsync();
    }

    public async Task DeleteAssistantCenterServiceAsync(DeleteAssistantCenterServiceRequestDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // Duplicate ids are dropped, so each record is looked up and removed once; [5, 5, 9]
        // becomes 5 and 9.
        var ids = request.Ids.Distinct();

        foreach (var id in ids)
        {
            var entity = await _context.AssistantCenterServices.FindAsync(id);

            // Throwing here skips the save, so no record in the batch is deleted; if 9 is missing,
            // 5 also stays.
            if (entity is null)
                throw new BadRequestException($"اطلاعات خدمت دستیار با کد {id} یافت نشد");

            _context.AssistantCenterServices.Remove(entity);
        }

        await _context.SaveChangesAsync();
    }

    public async Task UpdateAssistantCenterServiceAsync(UpdateAssistantCenterServiceDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // Loaded without tracking only to read the key fields that identify the group of rows to
        // edit.
        var centerService =
            await _context.AssistantCenterServices.AsNoTracking().FirstOrDefaultAsync(x => x.Id == request.Id);

        // Loads, tracked, every row sharing the assistant, office, clinic and service detail of
        // the chosen record, so the edit reaches all of them and not just the row with request.Id.
        var entity = await _context.AssistantCenterServices
            .Where(x => x.AssistantId == centerService.AssistantId &&
                        x.OfficeId == centerService.OfficeId &&
                        x.ClinicId == centerService.ClinicId &&
                        x.ServiceDetailId == centerService.ServiceDetailId)
            .ToListAsync();

        foreach (var item in entity)
        {
            // Only these fields are overwritten; the morning, evening and night amounts and
            // percents keep their stored values.
            item.AssistantFinancialPercent = request.AssistantFinancialPercent;
            item.AssistantFinancialAmount = request.AssistantFinancialAmount;
            item.HolidayAssistantFinancialPercent = request.HolidayDoctorFinancialPercent;
            item.HolidayAssistantFinancialAmount = request.HolidayDoctorFinancialAmount;
            item.PaymentMethod = request.PaymentMethod;
            item.CalculationBasisPercent = request.CalculationBasisPercent ?? 100;
        }

        await _context.SaveChangesAsync();
    }
}
