using AutoMapper;
using DNTPersianUtils.Core;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.Configuration;
using OfficeOpenXml;
using VelraNo.Application.Contracts;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Domain;
using VelraNo.Domain.Entities;
using VelraNo.Persistence;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Responses.PagedList;
using System.Drawing;
using System.Linq.Expressions;

namespace VelraNo.Infrastructure.Services;

public partial class ReportService(AlbenorDbContext dbContext,
                           IUserPermissionService userPermissionService,
                           ICacheService cacheService,
                           IGeneralRequestContext generalRequestContext,
                           IMapper mapper,
                           IConfiguration config,
                           IPatientGroupAccountService patientGroupAccountService,
                           IAccountingService accountingService) : IReportService, IScopedDependency
{

    /// <summary>
    /// Builds the referrer summary for the current center. Receptions without a referrer are left
    /// out. The date, deletion and referrer-list filters apply only when they are supplied.
    /// </summary>
    public async Task<ReagentReceptionSummaryReportResponse> GetReagentReceptionSummaryReport(GetReagentReportParams request)
    {
        // Split queries load the included collections separately, so each collection does not
        // multiply the reception rows.
        var list = await dbContext.Receptions.Include(x => x.Reagent)
                                             .Include(x => x.ReceptionPayments)
                                             .Include(x => x.DoneServices)
                                             .FilterCenter(centerId: generalRequestContext.GetCenterId())
                                             .AsNoTracking()
                                             .AsSplitQuery()
                                             .Where(x => x.ReagentId != null)
                                             .FilterByDateTime(filterDateTime: request, e => e.ReceptionDate)
                                             .WhereIfNotNull(request.ReagentId, x => x.ReagentId == request.ReagentId).WhereIfNotNull(request.IsDelete, x => x.IsDelete == request.IsDelete)
                                             .WhereIf(request.ReagentIds?.Any() == true, x => x.ReagentId != null && request.ReagentIds.Contains(x.ReagentId.Value))
                                             .ToListAsync();


        var res = new ReagentReceptionSummaryReportResponse();
        // Grouping happens in memory after loading. The key includes the referrer id, so two
        // referrers with the same name stay in separate groups.
        foreach (var r in list.GroupBy(x => new { x.Reagent?.FirstName, x.Reagent?.LastName, x.ReagentId }))
        {

            res.Data.Add(new GetReagentReportListResponse
            {

                ReagentFullName = $"{r.Key.FirstName} {r.Key.LastName}",
                ReceptionPayments = r.Sum(x => x.Paid),
                CenterDiscount = r.Sum(x => x.CenterDiscount),
                DoctorDiscount = r.Sum(x => x.DoctorDiscount),
                ServiceDiscount = r.Sum(x => x.ServiceDiscount),
                WithoutInsuranceCount = r.Count(x => x.InsuranceId.GetValueOrDefault() == AppConstant.NoInsuranceId),
                WithInsuranceCount = r.Count(x => x.InsuranceId.GetValueOrDefault() is not AppConstant.NoInsuranceId),
                ReceptionCount = r.Count(),
                TotalPatientCount = r.DistinctBy(x => x.PatientId).Count(),
            });
        }

        return res;

    }

    /// <summary>
    /// Groups by insurance in the database and sums the shares and costs. A reception with no
    /// insurance gets an empty name.
    /// </summary>
    public async Task<InsuranceReportsListResponseDto> GetInsuranceReceptionSummaryReport(GetReceptionReportParams request)
    {

        var list = await GetReceptionReportsQuery(request)
                  .GroupBy(x => new { x.InsuranceId, InsuranceName = x.Insurance!.Name })
                  .Select(g => new InsuranceReportsResponseDto(g.Key.InsuranceName ?? string.Empty,
                                                               TotalInsurance: g.Sum(x => x.InsuranceShare),
                                                               TotalPatient: g.Sum(x => x.PatientShare),
                                                               TotalCost: g.Sum(x => x.ServicesCost),
                                                               TotalUsedMaterial: g.Sum(x => x.UsedMaterialCost)))
                  .ToListAsync();


        return new InsuranceReportsListResponseDto(list);
    }

    /// <summary>
    /// Lists the users of the current center, each with the role they hold in that center.
    /// </summary>
    public async Task<IList<GetUserReportResponse>> GetUserReport(GetUserReportParam request)
    {
        // The ids are loaded first, so the Contains below becomes a single membership test against
        // a fixed list.
        var userIds = await generalRequestContext.GetCenterUsers().ToArrayAsync();

        return await dbContext.Users
                              .AsNoTracking()
                              .Where(x => userIds.Contains(x.Id))
                              .Select(x => new GetUserReportResponse
                              {
                                  Id = x.Id,
                                  Fullname = x.Fullname,
                                  NationCode = x.NationCode,
                                  Username = x.Username,
                                  RoleId = x.CenterUsersRoles.Where(x => x.CenterId == generalRequestContext.GetCenterId()).Select(x => x.RoleId).FirstOrDefault(),
                              })
                              .ToListAsync();
    }

    /// <summary>
    /// Builds the doctor summary using the same rules as the referrer summary, grouped by doctor
    /// instead.
    /// </summary>
    public async Task<DoctorReceptionSummaryReportResponse> GetDoctorReceptionSummaryReport(GetDoctorReportParams request)
    {
        var list = await dbContext.Receptions.Include(x => x.Doctor)
                                             .Include(x => x.ReceptionPayments)
                                             .Include(x => x.DoneServices)
                                             .Include(x => x.Insurance)
                                             .FilterCenter(centerId: generalRequestContext.GetCenterId())
                                             .AsNoTracking()
                                             .AsSplitQuery()
                                             .Where(x => x.DoctorId != null)
                                             .FilterByDateTime(filterDateTime: request, e => e.ReceptionDate)
                                             .WhereIfNotNull(request.DoctorId, x => x.DoctorId == request.DoctorId).WhereIfNotNull(request.IsDelete, x => x.IsDelete == request.IsDelete)
                                             .WhereIf(request.DoctorIds?.Any() == true, x => x.DoctorId != null && request.DoctorIds.Contains(x.DoctorId.Value))
                                             .ToListAsync();


        var res = new DoctorReceptionSummaryReportResponse();
        // The doctor id is part of the key, so doctors who share a name are kept apart.
        foreach (var r in list.GroupBy(x => new { x.Doctor?.FirstName, x.Doctor?.LastName, x.DoctorId }))
        {

            res.Data.Add(new GetDoctorReportListResponse
            {

                DoctorFullName = $"{r.Key.FirstName} {r.Key.LastName}",
                ReceptionPayments = r.Sum(x => x.Paid),
                CenterDiscount = r.Sum(x => x.CenterDiscount),
                DoctorDiscount = r.Sum(x => x.DoctorDiscount),
                ServiceDiscount = r.Sum(x => x.ServiceDiscount),
                WithoutInsuranceCount = r.Count(x => x.InsuranceId.GetValueOrDefault() == AppConstant.NoInsuranceId),
                WithInsuranceCount = r.Count(x => x.InsuranceId.GetValueOrDefault() is not AppConstant.NoInsuranceId),
                ReceptionCount = r.Count(),
                TotalPatientCount = r.DistinctBy(x => x.PatientId).Count(),
            });
        }

        return res;

    }

    public async Task<DoneServicesReportResponsePagedList> GetDoneServicesReport(GetReceptionDoneServicesReportParams request)
    {
        // An online shopper has to name a reception. Without one, the report would cover every
        // reception of the center.
        if (generalRequestContext.GetOnlineShopperId() != null && request.ReceptionId == null)
        {
            throw new BadRequestException("error in reception id param", "شماره پذیرش  نا معتبر است");
        }

        IQueryable<DoneService> query = dbContext.DoneServices.Include(x => x.Service)
                                                          .ThenInclude(x => x!.ServicePriceParent)
                                                          .Include(x => x.Service)
                                                          .ThenInclude(x => x!.ServicePrices)
                                                          .Include(x => x.Unit)
                                                          .Include(x => x.Doctor)
                                                          .Include(x => x.Reception!.Insurance)
                                                          .Include(x => x.Reception!.Patient)
                                                          .Include(x => x.DoneServiceUsers)
                                                          .ThenInclude(x => x.Reagent)
                                                          .Include(x => x.DoneNoInsurances)
                                                          .ThenInclude(x => x.NoInsuranceService)
                                                          .AsNoTracking()
                                                          .AsSplitQuery()
                                                          .FilterCenter(centerId: generalRequestContext.GetCenterId());


        // Only performed services whose reception has an insurance and a patient group account are
        // reported.
        query = query.Where(x => x.Reception!.Insurance != null);
        query = query.Where(x => x.Reception!.PateintGroupAccountId != null);
        query = query.WhereIf(request.ReceptionId is not null, x => x.ReceptionId == request.ReceptionId);
        query = query.WhereIf(request.IsDelete is not null, x => x.IsDelete == request.IsDelete);


        // The ending-treatment filter applies only when the flag is sent as false and the cache
        // returned a value. If the cache returns nothing, no rows are excluded.
        if (request.IsShowEndingTreatment != null)
        {
            var endingTreatment = await cacheService.HGetAsync(RedisKey.PatientHashName, (int)PatientRedisType.EndingTreatment);

            query = query.WhereIf((endingTreatment != null && request.IsShowEndingTreatment == false), x => endingTreatment != null && !endingTreatment!.Contains(x.Reception!.PatientId.ToString()));
        }


        // Access to the doctor is checked before the doctor filter is added to the query.
        if (request.DoctorId is not null)
        {
            await userPermissionService.CheckDoctorAccess(doctorId: request.DoctorId!.Value);
        }
        query = query.WhereIfNotNull(request.DoctorId, x => x.DoctorId == request.DoctorId);


        // The totals below carry no labels of their own, so their position in this list is the
        // only thing that tells them apart. Inserting, removing or reordering an entry shifts the
        // meaning of every later entry for whoever reads the response.
        var res = new List<DoneServicesReportTotalResponse>()
        {
            new(ReceptionTotalCost: await query.SumAsync(x => (x.IsDelete == null )
                                                         ? x.SubTotal
                                                         : (x.IsDelete == false) ? x.SubTotal : 0 )),
            new(ReceptionTotalCost: await query.SumAsync(x => (x.IsDelete == null)
                                                         ? x.TotalInsurance
                                                         : (x.IsDelete == false) ? x.TotalInsurance : 0 )),
            new (ReceptionTotalCost: await query.SumAsync(x => (x.IsDelete == null)
                                                         ? x.TotalDiscount
                                                         : (x.IsDelete == false) ? x.TotalDiscount : 0 )),
            new (ReceptionTotalCost: await query.SumAsync(x => (x.IsDelete == null)
                                                         ? x.Paid
                                                         : (x.IsDelete == false) ? x.Paid : 0 )),

            new (ReceptionTotalCost: await query.SumAsync(x => x.PayablePrice)),

            new (ReceptionTotalCost: await query.SumAsync(x => x.EventualPrice)),

            new (ReceptionTotalCost: await query.SumAsync(x => x.OnlinePaymentPrice)),

            new (ReceptionTotalCost: await query.SumAsync(x => x.UsedMaterialCost)),

        };


        // Grouping runs in the database. Services are split further by unit and by their
        // used-reagent rows, so one service can appear several times in the list.
        var list = await query.GroupBy(x => new { x.Service!.Id, x.Service.NationalCode, x.Service.ServiceName, x.Service.ServicePriceParentId, x.Unit, x.DoneServiceUsers })
                              .Select(x => new
                              {
                                    x.Key.Id,
                                    x.Key.ServiceName,
                                    x.Key.ServicePriceParentId,
                                    Unit = x.Key.Unit.BaseQuantity / x.Key.Unit.Divisor * x.Key.Unit.Multiple,
                                    x.Key.NationalCode,
                                    SubTotal = x.Sum(s => (s.IsDelete == null)
                                         ? s.SubTotal
                                         : (s.IsDelete == false) ? s.SubTotal : 0),
                                    TotalInsurance = x.Sum(s => (s.IsDelete == null)
                                         ? s.TotalInsurance
                                         : (s.IsDelete == false) ? s.TotalInsurance : 0),
                                    x.Key.DoneServiceUsers
                              })
                              .ToListAsync();

        // This is an inner join, so a grouped service with no matching row in the projected
        // service tree drops out of the material and general totals. It still counts in the
        // query-level sums above.
        var servicesList = (from x in list
                                  join st in mapper.ProjectTo<ServiceTreeResponse>(
                                                   dbContext.Services
                                                            .Include(x => x.ServicePriceParent)
                                                            .ThenInclude(x => x!.ServicePriceParent)
                                                   ) on x.Id equals st.ServiceId
                                  select new
                                  {
                                      // Id, name, price parent and national code are taken from
                                      // the tree parent. Unit, cost and insurance come from the
                                      // grouped performed service.
                                      id = st.ParentId,
                                      name = st.ParentServiceName,
                                      price_parent_id = st.ParentPriceId,
                                      unit = x.Unit,
                                      service_narional_code = st.ParentServiceNationalCode,
                                      cost = x.SubTotal,
                                      discount = x.TotalInsurance,
                                      doneServiceUsers = x.DoneServiceUsers,

                                  }).ToList();

        DoneServicesReportMetaData metaData = new(ReceptionTotalCost: 0);

        DoneServicesReportMetaData disposableMaterialsMetaData = new(ReceptionTotalCost: 0);
        DoneServicesReportMetaData disposableMaterialsDiscountMetaData = new(ReceptionTotalCost: 0);
        DoneServicesReportMetaData reusableMaterialsMetaData = new(ReceptionTotalCost: 0);
        DoneServicesReportMetaData reusableMaterialsDiscountMetaData = new(ReceptionTotalCost: 0);
        DoneServicesReportMetaData noThirdPartyMaterialsDiscountData = new(ReceptionTotalCost: 0);
        DoneServicesReportMetaData noThirdPartyMaterialsData = new(ReceptionTotalCost: 0);


        // A service name is checked against the material titles in a fixed order, and the first
        // match wins. The continue statements keep one item from being counted under two titles.
        // For example, a name that contains both the disposable and the reusable title is counted
        // only as disposable.
        foreach (var item in servicesList)
        {


            // The name comes from the parent in the service tree, not from the performed service
            // itself, so the titles are matched at the parent level.
            if (item.name!.Contains(AppConstant.DisposableMaterialsTitle))
            {

                disposableMaterialsMetaData.ReceptionTotalCost += item.cost;
                disposableMaterialsDiscountMetaData.ReceptionTotalCost += item.discount;
                continue;
            }


            if (item.name.Contains((AppConstant.ReusableMaterialsTitle)))
            {
                reusableMaterialsMetaData.ReceptionTotalCost += item.cost;
                reusableMaterialsDiscountMetaData.ReceptionTotalCost += item.discount;
                continue;
            }

            if (item.name.Contains(AppConstant.NoThirdPartyMaterialsTitle))
            {
                noThirdPartyMaterialsDiscountData.ReceptionTotalCost += item.discount;
                noThirdPartyMaterialsData.ReceptionTotalCost += item.cost;
                continue;
            }


            // Anything that matches none of the material titles goes into the general cost total.
            // Here only cost is summed; the insurance share is not.
            metaData.ReceptionTotalCost += item.cost;
        }


        // The product is cast to a nullable decimal so that a null operand gives null, which is
        // then turned into 0 instead of failing the sum. Rows are limited to receptions not marked
        // deleted and to stock uploads that are not approved.
        var uses = await dbContext.DoneServiceUsers
                                  .AsNoTracking()
                                  .Where(x => x.DoneService.Reception!.IsDelete != true && x.UploadStockApproved == 0)
                                  .FilterCenter(centerId: generalRequestContext.GetCenterId())
                                  .SumAsync(s => (decimal?)(s.ReagentUse * s.ReagentPurchasePrice) ?? 0);



        // This counts reagent use at the assessed price. It includes only rows whose performed
        // service has no interactive service or whose reagent is priced outside, and only where a
        // reagent cost is set.
        var totalEntriesReagentUses = await dbContext.DoneServiceUsers
                                             .AsNoTracking()
                                             .Where(x => x.DoneService.Reception!.IsDelete != true && (x.DoneService.ReceptionInteractiveServiceId == null || x.DoneService.Reagent!.IsInsidePrice == false) && x.DoneService.ReagentCost != null)
                                             .FilterCenter(centerId: generalRequestContext.GetCenterId())
                                             .SumAsync(s => (decimal?)(s.ReagentUse * s.AssessedReagentPrice) ?? 0);

        // Uses the same reception and pricing conditions as the sum above, but adds up discounts
        // instead of priced use.
        var totalUses = await dbContext.DoneServiceUsers
                                  .AsNoTracking()
                                          .Where(x => x.DoneService.Reception!.IsDelete != true && (x.DoneService.ReceptionInteractiveServiceId == null || x.DoneService.Reagent!.IsInsidePrice == false))
                                  .FilterCenter(centerId: generalRequestContext.GetCenterId())
                                  .SumAsync(s => (decimal?)s.Discount ?? 0);

        // Here the date filter uses the end date of the performed service, not the reception date.
        // Services marked with the doctor reagent-delete value add 0, and a missing reagent cost
        // also counts as 0.
        var totalReagentCost = await dbContext.DoneServices
                                              .AsNoTracking()
                                              .Where(x => x.Reception!.IsDelete != true)
                                              .WhereIfNotNull(request.DoctorId, x => x.DoctorId == request.DoctorId).WhereIfNotNull(request.UserId, x => x.CreatedBy == request.UserId)
                                              .FilterCenter(generalRequestContext.GetCenterId())
                                              .FilterByDateTime(request, s => s.EndDate!.Value)
                                              .SumAsync(s => (s.DoctorReagentDelete == AppConstant.DoctorReagentDelete)
                                                       ? 0
                                                       : s.ReagentCost ?? 0);

        var pagination = new ApplyPagination<DoneService, DoneServicesReportResponse>();
        // The total count is taken on the full filtered query before paging, so it reports all
        // matches rather than the size of the page.
        var totalCount = await query.LongCountAsync();
        // The request sorting and filtering are applied, with DoneTime named as the default sort
        // key, before the page is cut.
        var filteredQuery = pagination.GetFilteredData(query, request, nameof(DoneService.DoneTime));
        var queryResult = pagination.ApplyPaging(filteredQuery);

        // Deleted rows keep their place in the page, but their four money amounts are reported as
        // 0, matching the totals above.
        var responses = await queryResult
                        .Select(x => new DoneServicesReportResponse((x.IsDelete == null) ? x.SubTotal : (x.IsDelete == false) ? x.SubTotal : 0,
                                                                    (x.IsDelete == null) ? x.TotalInsurance : (x.IsDelete == false) ? x.TotalInsurance : 0,
                                                                    (x.IsDelete == null) ? x.TotalDiscount : (x.IsDelete == false) ? x.TotalDiscount : 0,
                                                                    (x.IsDelete == null) ? x.Paid : (x.IsDelete == false) ? x.Paid : 0,
                                                                    x.Id,
                                                                    x.ReceptionId,
                                                                    x.EndDate!,
                                                                    x.IsDelete,
                                                                    x.EndTime!,
                                                                    x.StartDate!,
                                                                    x.ReceptionServiceId,
                                                                    x.ReceptionInteractiveServiceId,
                                                                    x.ReagentCost,
                                                                    new ServiceListResponse(x.Service!.Id, x.Service.ServiceName!, x.Service.NationalCode!, x.Service.ServicePriceParentId!.Value,
                                                                        new DoctorListResponse(x.Doctor!.Id), x.Service.ServicePriceParent!.UnitId,
                                                                        x.Service.ServicePriceParent.Price!.Value, x.Service.ServicePriceParent.CalculePrice!.Value,
                                                                        x.Service.ServicePriceParent.Discount,
                                                                        (from f in x.DoneServiceUsers
                                                                         select new DoneServiceUsersResponse(f.Id,
                                                                                                             f.ReagentId!.Value,
                                                                                                             f.ServiceId,
                                                                                                             f.ReagentUse,
                                                                                                             f.ReagentPatientUse,
                                                                                                             f.ReagentCost,
                                                                                                             f.AssessedReagentPrice,
                                                                                                             f.AssessedDiscountPrice,
                                                                                                             f.Discount,
                                                                                                             f.Reagent != null ? new ServiceListResponse(f.Reagent.Id, f.Reagent.ServiceName) : null))
                                                                        .ToList()),
                                  x.DoneNoInsurances.Select(dni => new DoneNoInsurances
                                  {
                                      Id = dni.Id,
                                      DoneServiceId = dni.DoneServiceId,
                                      NoInsuranceServiceId = dni.NoInsuranceServiceId,
                                      NoInsuranceService = dni.NoInsuranceService != null ? new Domain.Entities.Service
                                      {
                                          Id = dni.NoInsuranceService.Id,
                                          ServiceName = dni.NoInsuranceService.ServiceName,
                                          NationalCode = dni.NoInsuranceService.NationalCode,
                                          Order = dni.NoInsuranceService.Order,
                                          ServicePriceParentId = dni.NoInsuranceService.ServicePriceParentId,
                                          MasterId = dni.NoInsuranceService.MasterId,
                                          ParentId = dni.NoInsuranceService.ParentId,
                                          IsCommonService = dni.NoInsuranceService.IsCommonService,
                                          IsRemoveCommonService = dni.NoInsuranceService.IsRemoveCommonService,
                                          HighTechGroupId = dni.NoInsuranceService.HighTechGroupId,
                                          ServiceTypeId = dni.NoInsuranceService.ServiceTypeId,
                                          ParentTypeId = dni.NoInsuranceService.ParentTypeId,
                                          IsPackage = dni.NoInsuranceService.IsPackage,
                                          CreatedBy = dni.NoInsuranceService.CreatedBy,
                                          CreatedOn = dni.NoInsuranceService.CreatedOn,
                                          ModifiedBy = dni.NoInsuranceService.ModifiedBy,
                                          ModifiedOn = dni.NoInsuranceService.ModifiedOn,
                                          CenterId = dni.NoInsuranceService.CenterId,
                                          ClinicId = dni.NoInsuranceService.ClinicId,
                                          MasterCenterId = dni.NoInsuranceService.MasterCenterId
                                      } : null }).ToList(),
                                    x.Unit != null
                                        ? new UnitReceptionVisitDto
                                        {
                                            Id = x.Unit.Id,
                                            Name = x.Unit.UnitName!,
                                            BaseUnit = x.Unit.BaseUnit != null
                                                ? new UnitBaseDto
                                                {
                                                    Id = x.Unit.BaseUnit.Id,
                                                    Name = x.Unit.BaseUnit.UnitName!
                                                }
                                                : null,
                                            BaseQuantity = x.Unit.BaseQuantity,
                                            Divisor = x.Unit.Divisor ?? 1,
                                            Multiple = x.Unit.Multiple,
                                            IsDefult = x.Unit.IsDefult
                                        }
                                        : null
                        ))
                        .ToListAsync();


        // With no ReceptionId this returns some reception of the center. Its values are read only
        // inside the guard below, which needs ReceptionId to be set.
        var reception = await dbContext.Receptions
                                       .Include(x => x.Patient)
                                       .Include(x => x.Doctor)
                                       .Include(x => x.Insurance)
                                       .Include(x => x.Center)
                                       .Include(x => x.ReceptionPayments)
                                       .FilterCenter(centerId: generalRequestContext.GetCenterId())
                                       .AsNoTracking()
                                       .AsSplitQuery()
                                       .WhereIfNotNull(request.ReceptionId, x => x.Id == request.ReceptionId)
                                       .FirstOrDefaultAsync();

        // These ten reception-level totals are added only when a single reception was asked for
        // and found. That means the block added after them moves: without a reception it starts at
        // index 8, with one it starts at index 18.
        if (request.ReceptionId != null && reception != null)
        {
            res.AddRange(new DoneServicesReportTotalResponse[]
            {
                new(ReceptionTotalCost: reception.Paid),
                new(ReceptionTotalCost: reception.PatientDeservedDiscount),
                new(ReceptionTotalCost: reception.DoctorDiscount),
                new(ReceptionTotalCost: reception.ServiceDiscount),
                new(ReceptionTotalCost: reception.CenterDiscount),
                new(ReceptionTotalCost: reception.GetPatientCash()),
                new(ReceptionTotalCost: reception.GetPatientPos()),
                new(ReceptionTotalCost: await query.SumAsync(x => x.DoctorFee ?? 0)),
                new(ReceptionTotalCost: await query.SumAsync(x => x.OtraCost ?? 0)),
                new(ReceptionTotalCost: await query.SumAsync(x => x.EndingTreatment ?? 0)),
            });
        }


        // These eleven totals always come last, after the optional reception block. Their order
        // must match the variables they read.
        res.AddRange(new DoneServicesReportTotalResponse[] {
            new(ReceptionTotalCost: uses),
            new(ReceptionTotalCost: totalUses),
            new(ReceptionTotalCost: totalReagentCost),
            new(ReceptionTotalCost: totalEntriesReagentUses),
            new(ReceptionTotalCost: metaData.ReceptionTotalCost),
            new(ReceptionTotalCost: disposableMaterialsMetaData.ReceptionTotalCost),
            new(ReceptionTotalCost: disposableMaterialsDiscountMetaData.ReceptionTotalCost),
            new(ReceptionTotalCost: reusableMaterialsDiscountMetaData.ReceptionTotalCost),
            new(ReceptionTotalCost: reusableMaterialsMetaData.ReceptionTotalCost),
            new(ReceptionTotalCost: noThirdPartyMaterialsDiscountData.ReceptionTotalCost),
            new(ReceptionTotalCost: noThirdPartyMaterialsData.ReceptionTotalCost)
        });

        return new DoneServicesReportResponsePagedList(responses, request.PageNumber, request.PageSize, totalCount);
    }

    /// <summary>
    /// Shared base query for the reception reports. The doctor, deletion and insurance filters
    /// apply only when they are set.
    /// </summary>
    private IQueryable<Reception> GetReceptionReportsQuery(GetReceptionReportParams request)
    {
        var query = dbContext.Receptions
                             .Include(x => x.Doctor)
                             .Include(x => x.Insurance)
                             .FilterCenter(centerId: generalRequestContext.GetCenterId())
                             .AsNoTracking()
                             .AsSplitQuery()
                             .FilterByDateTime(filterDateTime: request, e => e.ReceptionDate)
                             .WhereIfNotNull(request.DoctorId, x => x.DoctorId == request.DoctorId)
                             .WhereIfNotNull(request.IsDelete, x => x.IsDelete == request.IsDelete)
                             .WhereIfNotNull(request.InsuranceId, x => x.InsuranceId == request.InsuranceId);

        return query;
    }

    /// <summary>
    /// Exports the filtered receptions of the center as one worksheet: a filter summary, one row
    /// per reception, and a total count.
    /// </summary>
    public async Task<FileContentResponse> GetReceptionReportAsExcel(GetReceptionReportParams request)
    {
        // The request is changed in place so that paging settings cover everything. The caller's
        // object therefore holds these values after the call.
        request.PageSize = int.MaxValue;
        request.PageNumber = 1;

        var doctorInfo = request.DoctorId == null ? null : await dbContext.Doctors.WhereIfNotNull(request.DoctorId, x => x.Id == request.DoctorId)
                                                .Select(x => new { x.FirstName, x.LastName })
                                                .FirstOrDefaultAsync();

        var insuranceInfo = request.InsuranceId == null ? null : await dbContext.Insurances.WhereIfNotNull(request.InsuranceId, x => x.Id == request.InsuranceId)
                                                      .Select(x => new { x.Name })
                                                      .FirstOrDefaultAsync();

        // Dates are converted to the Persian calendar so they can be shown in the summary and the
        // file name.
        var firstDateTime = request.ReceptionDateFrom == null ? (PersianDateTime?)null : new PersianDateTime((DateTime)request.ReceptionDateFrom);
        var lastDateTime = request.ReceptionDateTo == null ? (PersianDateTime?)null : new PersianDateTime((DateTime)request.ReceptionDateTo);
        var infoSectionTitles = new List<string>()
        {
            "مراکز",
            "بیمه",
            "پزشکان",
            "حذف پذیرش شده",
            "حذف شده",
            "تاریخ(از)",
            "تاریخ(تا)",
        };

        // Each entry matches the title at the same index above, so the two lists must keep the
        // same length and order. The center entry is always blank.
        var infoSectionSubtitles = new List<string?>()
        {
            null,
            insuranceInfo?.Name,
            doctorInfo == null ? null : $"{doctorInfo?.FirstName} {doctorInfo?.LastName}",
            request.IsDelete == true ? "بله" : request.IsDelete == false ? "خیر" : null,
            request.IsDeletedReception == true ? "بله" : request.IsDeletedReception == false ? "خیر" : null,
            firstDateTime == null ? null : $"{firstDateTime?.Year}/{firstDateTime?.Month}/{firstDateTime?.Day}",
            lastDateTime == null ? null : $"{lastDateTime?.Year}/{lastDateTime?.Month}/{lastDateTime?.Day}",
        };

        var builder = new ExcelReportBuilder(0, 2, 0, 0, "گزارش پذیرش");
        var reportBuilder = builder.AddReportInfoSection(infoSectionTitles, infoSectionSubtitles, BackgroundColor: Color.FromArgb(23, 162, 184), TextColor: Color.White).AddRow().AddRow();
        var headerRowBuilder = reportBuilder.AddHeaderRow([
            "مرکز",
            "شماره",
            "بیمار",
            "کد بین المللی بیمار",
            "زمان ورود",
            "تخفیف بیماران",
            "قابل پرداخت بیمه",
            "حذف شده",
            "زمان پرداخت قسط",
            "هزینه معاینه پزشک راهنما",
            "همراه بیمار",
            "نقش",
            "کمک هزینه",
            "مجموع",
            "پرداختی",
            "پزشک",
            "بیمه"
            ], HeadersColor: Color.FromArgb(255, 193, 7), TextColor: Color.White);

        // This query uses the same filters as GetReceptionReportsQuery, with the patient and
        // payments also loaded. Results are ordered by id so that rows come out in a stable order.
        var receptionList = await dbContext.Receptions.Include(x => x.Doctor)
                                                      .Include(x => x.ReceptionPayments)
                                                      .Include(x => x.DoneServices)
                                                      .Include(x => x.Insurance)
                                                      .Include(x => x.Patient)
                                                      .FilterCenter(centerId: generalRequestContext.GetCenterId())
                                                      .AsNoTracking()
                                                      .AsSplitQuery()
                                                      .FilterByDateTime(filterDateTime: request, e => e.ReceptionDate)
                                                      .WhereIfNotNull(request.DoctorId, x => x.DoctorId == request.DoctorId)
                                                      .WhereIfNotNull(request.IsDelete, x => x.IsDelete == request.IsDelete)
                                                      .WhereIfNotNull(request.InsuranceId, x => x.InsuranceId == request.InsuranceId).OrderBy(x => x.Id)
                                                      .ToListAsync();

        foreach (var reception in receptionList)
        {
            // The values are listed in the same order as the header cells above; adding a column
            // means changing both lists. A null escort or role status gives an empty cell instead
            // of a lookup.
            headerRowBuilder.AddRow([
                generalRequestContext.GetCenterEntities().FirstOrDefault(x=>x.Id == reception.CenterId)?.OfficialName,
                reception.Serial.ToString(),
                $"{reception.Patient?.FirstName} {reception.Patient?.LastName}",
                reception.Patient?.NationalCode ?? "",
                $"{reception.ReceptionDate} {reception.ReceptionTime}",
                reception.PatientDeservedDiscount.ToString("N0"),
                reception.InsurancePayable.ToString("N0"),
                reception.IsDelete == true ? "بله" : reception.IsDelete == false ? "خیر" : null,
                reception.PaymentDate == null ? "" : $"{reception.PaymentDate} {reception.PaymentTime}",
                reception.DoctorFee?.ToString("N0") ?? "",
                reception.EscortStatus == null ? "" : ReceptionConstants.PatientEscortStatuses[reception.EscortStatus.Value],
                reception.ReceptionRoleStatus == null ? "" : ReceptionConstants.ReceptionRoleTypes[reception.ReceptionRoleStatus.Value],
                reception.HelpDocFee?.ToString("N0") ?? "",
                reception.TotalCost.ToString("N0"),
                reception.Paid.ToString("N0"),
                $"{reception.Doctor?.FirstName} {reception.Doctor?.LastName}",
                reception.Insurance?.Name,
                ], backgroundColor: headerRowBuilder.Rows.Count % 2 == 0 ? null : Color.LightGray);
        }

        reportBuilder.AddRow();
        var totalsHeaderRowBuilder = reportBuilder.AddHeaderRow(["کل پذیرش"], HeadersColor: Color.CadetBlue, TextColor: Color.White);
        // The count covers every exported reception, because the query is not paged.
        totalsHeaderRowBuilder.AddRow([$"{receptionList.Count}  "]);
        reportBuilder.AddRow();

        return new FileContentResponse()
        {
            ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            FileStream = builder.GenerateReportAsByteStream(),
            FileName = $"گزارش پذیرش {firstDateTime?.ToString("yyyy/MM/dd")} الی {lastDateTime?.ToString("yyyy/MM/dd")}",
        };
    }
}
