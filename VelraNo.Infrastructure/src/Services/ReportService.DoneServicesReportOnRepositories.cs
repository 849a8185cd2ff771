/*
 * Builds the done-services report from a filtered query of done services. The query is ordered by
 * CreateDate and used in three ways: a projection loaded into memory for a per-service-detail
 * summary, a mapped page of rows, and a set of database-side sums for the totals. Doctor and
 * assistant fee totals narrow to the requested ids when those arrays are non-empty. Every
 * aggregate is awaited separately, so one report runs several database round trips against the
 * same filter.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Services.Responses.PagedList;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Threading.Tasks;
using Expression = System.Linq.Expressions.Expression;

namespace VelraNo.Infrastructure.Services;

public partial class ReportService : IReportService, IScopedDependency
{
    #region constructor

    /// <summary>
    /// Wrapped in Lazy, so the logger service is only created the first time its Value is read.
    /// </summary>
    private readonly Lazy<IMyLoggerService> _logger;
    private readonly IDoneServiceRepository _doneServiceRepository;
    private readonly IDoctorRepository _doctorRepository;
    private readonly IInsuranceRepository _insuranceRepository;
    private readonly ICenterServiceRepository _centerServiceRepository;
    private readonly ICenterRepository _centerRepository;
    private readonly IMessageCenterRepository _messageCenterRepository;
    private readonly IAssistantRepository _assistantRepository;
    private readonly ISendCostCenterToInsuranceLogRepository _logRepository;
    private readonly IExecutedServiceService _executedServiceService;
    private readonly IAccountingSettingsRepository _accountingSettingsRepository;
    private readonly IMapper _mapper;
    /// <summary>
    /// Read once per scope from AppSettings:ReportMaxRowThread; GetValue&lt;int&gt; yields 0 when
    /// the key is absent.
    /// </summary>
    private readonly int _reportMaxRowThread;

    public ReportService(IDoneServiceRepository doneServiceRepository,
        IDoctorRepository doctorRepository,
        ICenterServiceRepository centerServiceRepository,
        ICenterRepository centerRepository,
        IMessageCenterRepository messageCenterRepository,
        IInsuranceRepository insuranceRepository,
        IceServiceRepository iceServiceRepository,
        IAssistantRepository assistantRepository,
        ISendCostCenterToInsuranceLogRepository logRepository,
        ISarPaymentInfoRepository sarPaymentInfoRepository,
        IExecutedServiceService executedServiceService,
        IRecCenterCallingServicesRepository recCenterCallingServicesRepository,
        IAccountingSettingsRepository accountingSettingsRepository,
        IMapper mapper, Lazy<IMyLoggerService> logger, IConfiguration configuration)
    {
        _doneServiceRepository = doneServiceRepository;
        _doctorRepository = doctorRepository;
        _centerServiceRepository = centerServiceRepository;
        _centerRepository = centerRepository;
        _messageCenterRepository = messageCenterRepository;
        _insuranceRepository = insuranceRepository;
        _assistantRepository = assistantRepository;
        _logRepository = logRepository;
        _executedServiceService = executedServiceService;
        _accountingSettingsRepository = accountingSettingsRepository;
        _mapper = mapper;
        _logger = logger;
        _reportMaxRowThread = configuration.GetValue<int>("AppSettings:ReportMaxRowThread");
    }

    #endregion
    public async Task<DoneServicesReportResponsePagedList> GetDoneServicesReport(GetReceptionDoneServicesReportParams request)
    {
        // The unordered base query is kept so that the fee and total sums below can reuse the same
        // filter without the ordering.
        var ctx = GetDoneServicesQuery(request);
        
        var orderedCtx = ctx.OrderBy(x => x.CreateDate);
        
        // Materializes every filtered row, not just one page, together with its DoneServiceUsers
        // collection, because the summary below is grouped and summed in memory.
        var result = await orderedCtx.Select(x =>  new
        {
            x.CenterServiceDetail.ServiceDetailId,
            x.CenterServiceDetail.ServiceDetail.Title,
            x.Count,
            x.ServiceCost,
            x.InsuranceShareAmount,
            x.SupplementInsuranceShareAmount,
            x.PatientShare,
            x.DoneServiceUsers
        }).ToListAsync();

        // Groups in memory by service detail; for example, two rows of detail 5 with Count 1 and 2
        // become one group whose summary Count is 3.
        var ctx2 = result.GroupBy(x => x.ServiceDetailId).ToList();
        
        // Title comes from the group's first row. The two fee columns sum only positive
        // UserShareAmount values, of users with a DoctorId or an AssistantId respectively, and
        // they do not apply request.DoctorIds or request.AssistantIds the way the totals below do.
        var summary = ctx2.Select(x =>  new DoneServicesReportTotalResponse(x.FirstOrDefault()?.Title,
            x.Sum(s => s.Count),
            x.Sum(s => s.ServiceCost),
            x.Sum(s => s.InsuranceShareAmount),
            x.Sum(s => s.SupplementInsuranceShareAmount),
            x.Sum(s => s.PatientShare),
            x.Sum(s => s.DoneServiceUsers.Where(u => u.DoctorId != null && u.UserShareAmount > 0).Select(d => d.UserShareAmount.Value).Sum()),
            x.Sum(s => s.DoneServiceUsers.Where(u => u.AssistantId != null && u.UserShareAmount > 0).Select(d => d.UserShareAmount.Value).Sum()))
        ).ToList();
        
        // Paging runs on the same CreateDate ordering
        // used for the summary.
        var pagedList = await orderedCtx.ToPagedList<DoneService, DoneServicesReportResponse>(_mapper, request.PageNumber, request.PageSize);
        
        // Assigned in exactly one of the two branches below before it is used in the totals.
        long doctorFee;

        // اگر فیلتر پزشکان اعمال شده باشد، فقط هزینه پزشکان فیلتر شده را نمایش بده
        if (request.DoctorIds is { Length: > 0 })
        {
            // Flattens the users of every filtered done service. Rows with a null or non-positive
            // share are excluded by the comparison, so the null-forgiving Value read only sees
            // real amounts; shares of 100, 0 and null give 100.
            doctorFee = await ctx
                .SelectMany(x => x.DoneServiceUsers)
                .Where(x => x.UserShareAmount > 0 && x.DoctorId != null && request.DoctorIds.Contains(x.DoctorId.Value))
                .SumAsync(x => x.UserShareAmount!.Value);
        }
        else
        {
            // With no doctor filter, every doctor user's positive share is counted.
            doctorFee = await ctx
                .SelectMany(x => x.DoneServiceUsers)
                .Where(x => x.UserShareAmount > 0 && x.DoctorId != null)
                .SumAsync(x => x.UserShareAmount!.Value);
        }

        long assistantFee;

        // اگر فیلتر منشی ها و پرستاران اعمال شده باشد، فقط هزینه منشی ها و پرستاران فیلتر شده را نمایش بده
        if (request.AssistantIds is { Length: > 0 })
        {
            // Same shape as the doctor fee query, matching on AssistantId against the requested
            // ids.
            assistantFee = await ctx
                .SelectMany(x => x.DoneServiceUsers)
                .Where(x => x.UserShareAmount > 0 && x.AssistantId != null && request.AssistantIds.Contains(x.AssistantId.Value))
                .SumAsync(x => x.UserShareAmount!.Value);
        }
        else
        {
            assistantFee = await ctx
                .SelectMany(x => x.DoneServiceUsers)
                .Where(x => x.UserShareAmount > 0 && x.AssistantId != null)
                .SumAsync(x => x.UserShareAmount!.Value);
        }

        // Each SumAsync is its own query over the unordered filtered set. They are awaited one at
        // a time because a DbContext does not allow concurrent operations.
        var totals = new DoneServicesReportMetaData
        {
            ServiceCost = await ctx.SumAsync(x => x.ServiceCost),
            Discount = await ctx.SumAsync(x => x.Discount),
            ServiceDiscount = await ctx.SumAsync(x => x.ServiceDiscount),
            CenterDiscount = await ctx.SumAsync(x => x.CenterDiscount),
            InsuranceContractDiscount = await ctx.SumAsync(x => x.InsuranceContractDiscount),
            SupplementInsuranceShareAmount = await ctx.SumAsync(x => x.SupplementInsuranceShareAmount),
            InsuranceShareAmount = await ctx.SumAsync(x => x.InsuranceShareAmount),
            PatientShareAmount = await ctx.SumAsync(x => x.PatientShare),
            DoctorFeeAmount = doctorFee,
            AssistantFeeAmount = assistantFee,
            SupplementInsuranceContractDiscount = await ctx.SumAsync(x => x.SupplementInsuranceContractDiscount),
            RoundingOffset = await ctx.SumAsync(x => x.RoundingOffset)

        };
        
        // Combines the in-memory per-service summary, the current page and its pagination data,
        // and the whole-set totals. The totals cover every filtered row, not just the returned
        // page.
        var response = new DoneServicesReportResponsePagedList
        {
            ServicesSummary = summary,
            List = pagedList.List,
            Pagination = pagedList.Pagination,
            Totals = totals
        };
        
        return response;
    }
}
