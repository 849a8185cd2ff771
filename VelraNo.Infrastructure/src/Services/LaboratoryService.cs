/*
 * Reads laboratory receptions of the current center and shapes them for a work list, for printing,
 * for per-group counts and for sample labels, and imports lab tests from a spreadsheet. The
 * private query builder holds the shared filters: center, laboratory department, dates, time of
 * day, status and results. The work-list and print readers run that query and then pivot each
 * reception's done services into one column per service detail. The two import methods parse
 * worksheet rows, save units and then groups with their service details inside one transaction,
 * and write what was saved to JSON files in the application base directory.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using DNTPersianUtils.Core;
using HtmlAgilityPack;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using OfficeOpenXml;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Laboratory;
using VelraNo.Application.DTOs.Requests.Reception;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.License;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Every method here works through the one injected ApplicationDbContext, so the imports'
/// transactions and the work-list reads share that context and its change tracker.
/// </summary>
public class LaboratoryService : ILaboratoryService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly ICenterService _centerService;
    private readonly IMapper _mapper;

    public LaboratoryService(ApplicationDbContext context, ICenterService centerService, IMapper mapper)
    {
        _context = context;
        _centerService = centerService;
        _mapper = mapper;
    }

    /// <summary>
    /// Pages receptions by descending CustomId and turns each one into a dictionary. Five fixed
    /// keys hold patient and reception data, and each further key is a service title whose value is
    /// a DoneServiceResult cell. Without a custom work list, the columns come only from services
    /// done by receptions on the current page, so two pages can show different column sets.
    /// </summary>
    public async Task<PagedList<Dictionary<string, object>>> GetWorkListV2Async(GetLabWorkListParams request)
    {
        // AsSplitQuery runs the included collections as separate SQL queries, so the DoneServices
        // chain does not multiply reception rows inside one large join.
        var result = await GetWorkListQuery(request).OrderByDescending(x => x.CustomId).AsSplitQuery()
            .ToPagedList<Reception, Reception>(_mapper.ConfigurationProvider, request.PageNumber, request.PageSize);


        var rows = new List<Dictionary<string, object>>(result.List.Count);
        var customList = new List<CustomListModel>();
        if (request.CustomWorkListId != null)
        {
            // A custom work list fixes both the column set and the column order through its stored
            // Order values.
            customList = await _context.CustomWorkListServices.Where(x => x.CustomWorkListId == request.CustomWorkListId)
                .Select(x => new CustomListModel(x.ServiceDetailId, x.Order)).ToListAsync();
        }
        else
        {
            var receptionIds = result.List.Select(x => x.Id).ToList();
            // Distinct removes repeated details, and every entry gets Order 0, so the later
            // OrderBy leaves these columns in the order the database returned them.
            customList = await _context.DoneServices
                .Where(x => receptionIds.Contains(x.ReceptionId))
                .Select(x => new CustomListModel(x.CenterServiceDetail.ServiceDetailId, 0)).Distinct().ToListAsync();
        }

        // Keeps details flagged for the lab work list whose ids are in customList. IsParent true
        // keeps top-level details (ParentId null), false keeps child details, and null keeps both.
        var allServices = await _context.ServiceDetails
            .Where(x => x.ShowInLabWorkList && customList.Select(s => s.ServiceDetailId).Contains(x.Id))
            .WhereIf(request.IsParent.HasValue,
                x => request.IsParent.HasValue && request.IsParent.Value ? x.ParentId == null : x.ParentId != null)
            .WhereIf(request.ServiceDetailGroupId.HasValue, x => x.GroupId == request.ServiceDetailGroupId)
            .Select(x => new ServiceDetailForWorkListModel(x.Id, x.GetName(), x.DefaultResult.Value, x.GroupId,
                x.IsDifferential, x.ParentId == null)).ToListAsync();

        allServices.ForEach(x =>
        {
            // Find returns the first match, so if a custom list names the same detail twice, the
            // first entry's Order is the one used.
            x.Order = customList.Find(s => s.ServiceDetailId == x.Id)?.Order ?? 0;
        });

        foreach (var reception in result.List)
        {
            var dic = new Dictionary<string, object>();
            dic.Add("receptionCustomId", reception.CustomId.ToString());
            dic.Add("patientFullName", reception.Patient.GetFullName());
            // CalculateAge runs on the loaded birth date; if Patient or User were null this line
            // would throw, unlike the print path, which yields a null age.
            dic.Add("patientAge", reception.Patient.User.BirthDate.CalculateAge().ToString());
            // Formats the date as local date and time with no offset or fractional seconds, for
            // example 2023-05-01T09:15:00.
            dic.Add("receptionDate", reception.ReceptionDate.ToString(("yyyy-MM-ddTHH:mm:ss")));
            dic.Add("reasonForReference", reception.ReasonForReference?.Title ?? string.Empty);

            // OrderBy is stable, so details that share an Order keep their query order; the sort
            // is repeated for every reception.
            foreach (var serviceDetail in allServices.OrderBy(d => d.Order))
            {
                // Titles are dictionary keys, so a second detail with the same title is dropped. A
                // title equal to a fixed key such as patientFullName is dropped as well.
                if (string.IsNullOrEmpty(serviceDetail?.Title) || dic.ContainsKey(serviceDetail.Title))
                    continue;

                // If a reception has the same detail done twice, only the first done service in
                // the list fills the cell.
                var d = reception.DoneServices.Find(x => x.CenterServiceDetail.ServiceDetailId == serviceDetail.Id);
                if (d == null)
                {
                    // An empty cell is read-only, has no DoneServiceId to save against, and
                    // carries no DefaultResult.
                    dic.Add(serviceDetail.Title, new DoneServiceResult()
                    {
                        IsParent = serviceDetail.IsParent,
                        GroupId = serviceDetail.GroupId,
                        IsDifferential = serviceDetail.IsDifferential,
                        DoneServiceId = null,
                        NumericResult = null,
                        ResultText = null,
                        ReadOnly = true,
                    });
                }
                else
                {
                    // ReadOnly follows the center detail's HasFormula flag, so those cells can't
                    // be edited from the grid.
                    dic.Add(serviceDetail.Title, new DoneServiceResult()
                    {
                        IsParent = serviceDetail.IsParent,
                        GroupId = serviceDetail.GroupId,
                        DefaultResult = serviceDetail.DefaultResult,
                        DoneServiceId = d.Id,
                        NumericResult = d.NumericResult,
                        ResultText = d.ResultText,
                        ReadOnly = d.CenterServiceDetail.HasFormula,
                        StatusId = d.StatusId,
                        IsDifferential = serviceDetail.IsDifferential,
                    });
                }
            }


            rows.Add(dic);
        }

        // Takes the first group with a positive DifferentialSum, with no ordering, and gives null
        // when none has one. It is returned as ExtraData.diffSum for the client.
        var diffSum = await _context.ServiceDetailGroups.Where(x => x.DifferentialSum > 0)
            .Select(x => new { x.Id, x.Name, x.DifferentialSum }).FirstOrDefaultAsync();
        var response = new PagedList<Dictionary<string, object>>
        {
            List = rows,
            Pagination = result.Pagination,
            ExtraData = new
            {
                diffSum
            }
        };
        return response;
    }

    /// <summary>
    /// Loads every matching reception without paging or explicit ordering and cuts the list into
    /// pages of ten. In each page, Headers holds one entry per reception, and each ServiceRow holds
    /// one result per reception in the same order, so Results[i] belongs to Headers[i].
    /// </summary>
    public async Task<List<WorkListPage>> GetWorkListV2ForPrintAsync(GetLabWorkListParams request)
    {
        // AsNoTracking skips change tracking because these entities are only read and printed.
        var result = await GetWorkListQuery(request).AsNoTracking().ToListAsync();
        var customList = new List<CustomListModel>();
        if (request.CustomWorkListId != null)
        {
            customList = await _context.CustomWorkListServices.Where(x => x.CustomWorkListId == request.CustomWorkListId)
                .Select(x => new CustomListModel(x.ServiceDetailId, x.Order)).ToListAsync();
        }
        else
        {
            var receptionIds = result.Select(x => x.Id).ToList();
            customList = await _context.DoneServices
                .Where(x => receptionIds.Contains(x.ReceptionId))
                .Select(x => new CustomListModel(x.CenterServiceDetail.ServiceDetailId, 0)).Distinct().ToListAsync();
        }

        // Uses the same column selection as the paged reader; the two WhereIf calls are swapped,
        // which changes nothing because both only narrow the query.
        var allServices = await _context.ServiceDetails
            .Where(x => x.ShowInLabWorkList && customList.Select(s => s.ServiceDetailId).Contains(x.Id))
            .WhereIf(request.ServiceDetailGroupId.HasValue, x => x.GroupId == request.ServiceDetailGroupId)
            .WhereIf(request.IsParent.HasValue,
                x => request.IsParent.HasValue && request.IsParent.Value ? x.ParentId == null : x.ParentId != null)
            .Select(x => new ServiceDetailForWorkListModel(x.Id, x.GetName(), x.DefaultResult.Value, x.GroupId,
                x.IsDifferential, x.ParentId == null)).ToListAsync();

        allServices.ForEach(x => { x.Order = customList.Find(c => c.ServiceDetailId == x.Id)?.Order ?? 0; });
        var rows = new List<WorkListPage>();
        // Chunk(10) splits 23 receptions into pages of 10, 10 and 3, and the last page keeps its
        // shorter header list.
        foreach (var receptions in result.Chunk(10))
        {
            var page = new WorkListPage();
            foreach (var x in receptions)
                page.Headers.Add(new PatientInfo
                {
                    ReceptionCustomId = x.CustomId ?? 0,
                    ReceptionId = x.Id,
                    FullName = x.Patient.GetFullName(),
                    Age = x?.Patient?.User?.BirthDate?.CalculateAge().ToString(),
                    ReceptionDate = x.ReceptionDate
                });
            foreach (var service in allServices.OrderBy(d => d.Order))
            {
                // Unlike the paged reader, titles are not deduplicated here, so two details with
                // the same title give two rows.
                if (string.IsNullOrEmpty(service?.Title)) continue;
                var nn = new ServiceRow
                {
                    Title = service.Title
                };
                // Adding exactly one result per reception, even an empty one, keeps each row
                // aligned with the page headers.
                foreach (var x in receptions)
                {
                    var d = x.DoneServices.Find(d => d.CenterServiceDetail.ServiceDetailId == service.Id);
                    if (d == null)
                    {
                        // A placeholder cell sets only IsParent and ReadOnly; GroupId and
                        // IsDifferential keep their defaults.
                        nn.Results.Add(new DoneServiceResult()
                        {
                            IsParent = service.IsParent,
                            DoneServiceId = null,
                            NumericResult = null,
                            ResultText = null,
                            ReadOnly = true,
                        });
                    }
                    else
                    {
                        nn.Results.Add(new DoneServiceResult()
                        {
                            DefaultResult = service.DefaultResult,
                            IsParent = service.IsParent,
                            DoneServiceId = d.Id,
                            NumericResult = d.NumericResult,
                            ResultText = d.ResultText,
                            ReadOnly = d.CenterServiceDetail.HasFormula,
                            StatusId = d.StatusId
                        });
                    }
                }

                page.Rows.Add(nn);
            }

            rows.Add(page);
        }

        return rows;
    }

    /// <summary>
    /// For receptions that match the filters, lists each service-detail group that has done
    /// services shown in the work list, with a count of receptions that use it, sorted by the
    /// group's Order.
    /// </summary>
    public async Task<List<GetLaboratoryGroupDto>> GetGroupsAsync(GetLabWorkListParams request)
    {
        // The filtered Include limits each reception's loaded DoneServices to details shown in the
        // work list that belong to a group.
        var receptions = await GetWorkListQuery(request).AsNoTracking().AsSplitQuery()
            .Include(x => x.DoneServices.Where(d =>
                d.CenterServiceDetail.ServiceDetail.ShowInLabWorkList &&
                d.CenterServiceDetail.ServiceDetail.GroupId != null))
            .ThenInclude(x => x!.CenterServiceDetail)
            .ThenInclude(x => x!.ServiceDetail)
            .ThenInclude(x => x!.ServiceDetailGroup)
            .Where(x => x.DoneServices.Any(d => d.CenterServiceDetail.ServiceDetail.GroupId != null))
            .ToListAsync();
        var data = receptions.SelectMany(x => x.DoneServices).ToList();
        // GroupId is never null here because the filtered Include kept only grouped details. Name
        // and Order are read from the first done service of each group. DoneServiceCount counts
        // receptions, not done services: a reception with three done services in one group adds 1.
        return data.GroupBy(x => new
            {
                x.CenterServiceDetail.ServiceDetail.GroupId,
            })
            .Select(s => new GetLaboratoryGroupDto
            {
                Id = s.Key.GroupId!.Value,
                Name = data.Find(d =>
                        d.CenterServiceDetail.ServiceDetail.GroupId == s.Key.GroupId)!
                    .CenterServiceDetail.ServiceDetail.ServiceDetailGroup!.Name,
                DoneServiceCount =
                    receptions.Count(x =>
                        x.DoneServices.Any(d =>
                            d.CenterServiceDetail.ServiceDetail.GroupId == s.Key.GroupId)),
                Order = data.Find(d =>
                        d.CenterServiceDetail.ServiceDetail.GroupId == s.Key.GroupId)!
                    .CenterServiceDetail.ServiceDetail.ServiceDetailGroup!.Order
            })
            .OrderBy(x => x.Order)
            .ToList();
    }

    /// <summary>
    /// Builds a query and does not run it; each filter below adds another Where, so all conditions
    /// must hold together. The base query restricts to the current center, laboratory departments
    /// and receptions that are not deleted.
    /// </summary>
    private IQueryable<Reception> GetWorkListQuery(GetLabWorkListParams request)
    {
        var center = _centerService.GetCenterId();
        var receptions = _context.Receptions.Include(x => x.Group)
            .Include(x => x.Patient).ThenInclude(x => x!.User)
            .Include(x => x.DoneServices)
            .ThenInclude(x => x.CenterServiceDetail)
            .ThenInclude(x => x!.ServiceDetail)
            .ThenInclude(x => x!.Unit)
            .Include(x => x.ReasonForReference)
            .FilterCenter(center)
            .Where(x => x.Department.Type == DepartmentType.Laboratory && !x.IsDelete);

        // With no FromTime, only calendar dates are compared. With one, both sides are cut to the
        // minute: for FromTime 09:00, a reception at 08:59:45 is excluded and one at 09:00:30 is
        // kept.
        if (request.From.HasValue)
        {
            if (request.FromTime == null)
                receptions = receptions.Where(x => x.ReceptionDate.Date >= request.From.Value.Date);
            else
            {
                var fromFixedTime = new DateTime(request.From.Value.Year,
                    request.From.Value.Month,
                    request.From.Value.Day,
                    request.FromTime.Value.Hours,
                    request.FromTime.Value.Minutes,
                    0);
                // DateTime2FromParts rebuilds the reception time in SQL with seconds and fractions
                // set to zero, so the comparison ignores them.
                receptions = receptions.Where(x =>
                    EF.Functions.DateTime2FromParts(
                        x.ReceptionDate.Date.Year,
                        x.ReceptionDate.Month,
                        x.ReceptionDate.Day,
                        x.ReceptionDate.Hour,
                        x.ReceptionDate.Minute,
                        0, 0, 0) >= fromFixedTime);
            }
        }

        if (request.UpTo.HasValue)
        {
            if (request.UpToTime == null)
                receptions = receptions.Where(x => x.ReceptionDate.Date <= request.UpTo.Value.Date);
            else
            {
                // ToFixTime normalizes the end time, and IsFixTime below chooses between an exact
                // comparison that includes seconds and milliseconds and one cut to the minute.
                var upTo = request.UpToTime.Value.ToFixTime();

                var upToFixedTime = new DateTime(request.UpTo.Value.Year,
                    request.UpTo.Value.Month,
                    request.UpTo.Value.Day,
                    upTo.Hours,
                    upTo.Minutes, upTo.Seconds, upTo.Milliseconds);

                if (upTo.IsFixTime())
                {
                    receptions = receptions.Where(x => x.ReceptionDate <= upToFixedTime);
                }
                else
                {
                    // With the minute-cut comparison and an end time of 17:30, a reception at
                    // 17:30:50 is cut to 17:30 and kept.
                    receptions = receptions.Where(x =>
                        EF.Functions.DateTime2FromParts(
                            x.ReceptionDate.Date.Year,
                            x.ReceptionDate.Month,
                            x.ReceptionDate.Day,
                            x.ReceptionDate.Hour,
                            x.ReceptionDate.Minute,
                            0, 0, 0) <= upToFixedTime);
                }
            }
        }

        var fromTime = request.FromTime;
        // Normalized the same way as the single-day end time above, so both filters see the same
        // end value.
        var upToTime = request.UpToTime.ToFixTime();
        // The time-of-day filter below runs only when both times are given and the two dates
        // differ: 08:00 to 12:00 keeps the mornings of every day, and an overnight 22:00 to 06:00
        // drops receptions timed between 06:00 and 22:00 on every day.
        if (fromTime != null && upToTime != null && request.From != null && request.UpTo != null &&
            request.From.Value.Date != request.UpTo.Value.Date)
        {
            // Equal start and end times skip the time-of-day filter completely, so 09:00 to 09:00
            // across several days applies only the date bounds.
            if (fromTime != null && upToTime != null && fromTime.Value != upToTime.Value)
            {
                // A start at or before the end means a same-day window. The start side is always
                // cut to the minute, and the end side depends on IsFixTime.
                if (fromTime <= upToTime)
                {
                    receptions = receptions.Where(x =>
                        EF.Functions.TimeFromParts(x.ReceptionDate.TimeOfDay.Hours,
                            x.ReceptionDate.TimeOfDay.Minutes, 0, 0, 0) >= fromTime);
                    if (upToTime.Value.IsFixTime())
                        receptions = receptions.Where(x => x.ReceptionDate.TimeOfDay <= upToTime);
                    else
                        receptions = receptions.Where(x => EF.Functions.TimeFromParts(x.ReceptionDate.TimeOfDay.Hours,
                            x.ReceptionDate.TimeOfDay.Minutes, 0, 0, 0) <= upToTime);
                }
                else
                {
                    // Both ends are compared with seconds and are inclusive, so for 22:00 to 06:00
                    // a reception at exactly 06:00:00 or 22:00:00 is dropped.
                    receptions = receptions.Where(x => !(x.ReceptionDate.TimeOfDay >= upToTime &&
                                                         x.ReceptionDate.TimeOfDay <= fromTime));
                }
            }
        }

        // Narrows to one department inside the laboratory departments already selected.
        if (request.DepartmentId != null)
            receptions = receptions.Where(x => x.DepartmentId == request.DepartmentId.Value);

        // Keeps a reception if any of its done services falls in the group; the readers then also
        // limit the columns to that group.
        if (request.ServiceDetailGroupId != null)
            receptions = receptions.Where(x =>
                x.DoneServices.Any(d => d.CenterServiceDetail.ServiceDetail.GroupId == request.ServiceDetailGroupId));
        if (request.ReceptionCustomId != null)
            receptions = receptions.Where(x => x.CustomId == request.ReceptionCustomId.Value);
        // Matches when at least one done service has the status, not when all of them do.
        if (request.Status != null)
            receptions = receptions.Where(x => x.DoneServices.Any(d => d.StatusId == request.Status));
        // Compares only the calendar date of AnswerDate, and receptions without an answer date are
        // excluded.
        if (request.AnswerDate != null)
            receptions = receptions.Where(x =>
                x.AnswerDate != null && x.AnswerDate.Value.Date == request.AnswerDate.Value.Date);
        // Each branch looks for at least one matching done service, so a partly answered reception
        // passes both true and false.
        if (request.HasResult != null)
        {
            if (request.HasResult.Value)
            {
                receptions = receptions.Where(x =>
                    x.DoneServices.Any(d => d.NumericResult != null || d.ResultText != null));
            }
            else
            {
                receptions = receptions.Where(x =>
                    x.DoneServices.Any(d => d.NumericResult == null && d.ResultText == null));
            }
        }

        // Keeps receptions that include the given service detail among their done services.
        if (request.ServiceDetailId != null)
            receptions = receptions.Where(x =>
                x.DoneServices.Any(d => d.CenterServiceDetail.ServiceDetailId == request.ServiceDetailId));

        return receptions;
    }

    /// <summary>
    /// Reads LabTests.xlsx from the application base directory instead of an upload. Parsing and
    /// saving work as in the upload overload below, but this version has no catch block, so a
    /// failure leaves rollback to disposal of the transaction.
    /// </summary>
    public async Task ImportLabTestsFromExcelAsync()
    {
        var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LabTests.xlsx");
        var labTests = new List<LabTestModelFromExcel>();

        using (var package = new ExcelPackage(new FileInfo(filePath)))
        {
            var worksheet = package.Workbook.Worksheets.First();

            // Row 1 is taken as the header. Reading stops at the first row whose column A is
            // empty, even if filled rows follow, and column A is used only as that stop marker.
            for (int row = 2; worksheet.Cells[row, 1].Value != null; row++)
            {
                var test = new LabTestModelFromExcel
                {
                    TestName = worksheet.Cells[row, 3].Text?.Trim(),
                    ShortName = worksheet.Cells[row, 4].Text?.Trim(),
                    Section = worksheet.Cells[row, 5].Text?.Trim(),
                    KitUnit = worksheet.Cells[row, 8].Text?.Trim(),
                    NormalRange = worksheet.Cells[row, 9].Text?.Trim(),
                    NationalCode = worksheet.Cells[row, 10].Text?.Trim(),
                };
                labTests.Add(test);
            }

            // مقداردهی پیش‌فرض برای Section خالی
            labTests.Where(x => string.IsNullOrWhiteSpace(x.Section)).ToList().ForEach(x => x.Section = "Other");

            // مقداردهی پیش‌فرض برای KitUnit خالی
            labTests.Where(x => string.IsNullOrWhiteSpace(x.KitUnit)).ToList().ForEach(x => x.KitUnit = "UNKNOWN");

            // شروع Transaction
            var transaction = await _context.Database.BeginTransactionAsync();
            // Units are saved first so their generated Ids exist before service details point to
            // them through UnitId; both saves share one transaction.
            try
            {
                // پر کردن جدول واحدها
                var units = labTests.Select(x => x.KitUnit).Distinct().Select(x => new ServiceDetailUnit()
                {
                    Name = x,
                    OfficeId = 3
                }).ToList();

                // Distinct on unit names is case-sensitive, so "mg/dL" and "MG/DL" become two
                // separate unit rows.
                _context.ServiceDetailUnits.AddRange(units);
                await _context.SaveChangesAsync();

                // پر کردن جدول بخش‌ها
                var now = DateTime.Today;
                // Creates one group per distinct Section, with its details nested, so one
                // SaveChanges inserts groups and details together. units.First always finds a
                // match because every unit was built from these same KitUnit values.
                var labTestsGroup = labTests.GroupBy(x => x.Section).Select(x => new ServiceDetailGroup()
                {
                    CreateDate = now,
                    OfficeId = 3,
                    Name = x.Key!,
                    ServiceDetails = x.Select(s => new ServiceDetail()
                    {
                        OfficeId = 3,
                        NationalCode = s.NationalCode,
                        Title = s.TestName,
                        UnitId = units.First(u => u.Name == s.KitUnit).Id,
                        TurnaroundTimeInHours = 12,
                        Label = s.ShortName,
                        Description = "import-excel",
                        CreateDate = now,
                    }).ToList()
                }).ToList();

                // Adding the groups also adds their nested details, since they are reachable
                // through the ServiceDetails navigation.
                _context.ServiceDetailGroups.AddRange(labTestsGroup);

                await _context.SaveChangesAsync();

                // دریافت داده‌های درج‌شده
                var unitsJson = JsonConvert.SerializeObject(units, Formatting.Indented);
                var pathUnits = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LabUnits.json");
                await File.WriteAllTextAsync(pathUnits, unitsJson);
                // After saving, each detail can point back to its group through navigation fix-up,
                // so reference loops are ignored to keep serialization from failing.
                var labTestsGroupJson = JsonConvert.SerializeObject(labTestsGroup, new JsonSerializerSettings
                {
                    Formatting = Formatting.Indented,
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                });
                var pathTests = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LabTests.json");
                await File.WriteAllTextAsync(pathTests, labTestsGroupJson);
                // Commit comes after both files are written, so a failed file write leaves the
                // database inserts uncommitted.
                await transaction.CommitAsync();
            }
            finally
            {
                // Disposing a transaction that was never committed rolls it back.
                if (transaction is not null)
                    await transaction.DisposeAsync();
            }
        }
    }

    /// <summary>
    /// Does the same import from an uploaded file, rejecting a null or zero-length upload with an
    /// ArgumentException before any database work starts.
    /// </summary>
    public async Task ImportLabTestsFromExcelAsync(IFormFile excelFile)
    {
        if (excelFile == null || excelFile.Length == 0)
            throw new ArgumentException("فایل نامعتبر است.");

        var labTests = new List<LabTestModelFromExcel>();

        using (var stream = new MemoryStream())
        {
            // The upload is copied into memory so the workbook can be read from a stream the
            // method owns.
            await excelFile.CopyToAsync(stream);
            using var package = new ExcelPackage(stream);

            // بارگذاری ورک‌شیت
            var worksheet = package.Workbook.Worksheets.FirstOrDefault();
            // A workbook with no worksheets throws here, before any database work is done.
            if (worksheet == null) throw new Exception("Worksheet یافت نشد.");

            for (int row = 2; worksheet.Cells[row, 1].Value != null; row++)
            {
                var test = new LabTestModelFromExcel
                {
                    TestName = worksheet.Cells[row, 3].Text?.Trim(),
                    ShortName = worksheet.Cells[row, 4].Text?.Trim(),
                    Section = worksheet.Cells[row, 5].Text?.Trim(),
                    KitUnit = worksheet.Cells[row, 8].Text?.Trim(),
                    NormalRange = worksheet.Cells[row, 9].Text?.Trim(),
                    NationalCode = worksheet.Cells[row, 10].Text?.Trim(),
                };
                labTests.Add(test);
            }
        }

        // پردازش داده‌ها (مانند مقادیر پیش‌فرض)
        labTests.Where(x => string.IsNullOrWhiteSpace(x.Section)).ToList().ForEach(x => x.Section = "Other");
        labTests.Where(x => string.IsNullOrWhiteSpace(x.KitUnit)).ToList().ForEach(x => x.KitUnit = "UNKNOWN");


        // Everything below runs in one transaction, so units and groups are stored together or not
        // at all.
        var transaction = await _context.Database.BeginTransactionAsync();

        try
        {
            var units = labTests.Select(x => x.KitUnit).Distinct().Select(x => new ServiceDetailUnit()
            {
                Name = x,
                OfficeId = 3
            }).ToList();

            _context.ServiceDetailUnits.AddRange(units);

            // This first save gives the new units their Ids, which the service details below read
            // through units.First.
            await _context.SaveChangesAsync();

            var now = DateTime.Today;
            var labTestsGroup = labTests.GroupBy(x => x.Section).Select(x => new ServiceDetailGroup()
            {
                CreateDate = now,
                OfficeId = 3,
                Name = x.Key!,
                ServiceDetails = x.Select(s => new ServiceDetail()
                {
                    OfficeId = 3,
                    NationalCode = s.NationalCode,
                    Title = s.TestName,
                    UnitId = units.First(u => u.Name == s.KitUnit).Id,
                    TurnaroundTimeInHours = 12,
                    Label = s.ShortName,
                    Description = "import-excel",
                    CreateDate = now,
                }).ToList()
            }).ToList();

            _context.ServiceDetailGroups.AddRange(labTestsGroup);

            // Saves the groups together with their nested service details.
            await _context.SaveChangesAsync();
            var unitsJson = JsonConvert.SerializeObject(units, Formatting.Indented);
            var pathUnits = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LabUnits.json");

            await System.IO.File.WriteAllTextAsync(pathUnits, unitsJson);

            var labTestsGroupJson = JsonConvert.SerializeObject(labTestsGroup, new JsonSerializerSettings
            {
                Formatting = Formatting.Indented,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
            });
            var pathTests = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LabTests.json");
            await File.WriteAllTextAsync(pathTests, labTestsGroupJson);

            await transaction.CommitAsync();
        }
        catch (Exception)
        {
            // Rolls back explicitly and rethrows with the original stack trace, so the caller sees
            // the real failure.
            await transaction.RollbackAsync();
            throw;
        }
        finally
        {
            // Runs on both success and failure, so the transaction is released either way.
            if (transaction is not null)
                await transaction.DisposeAsync();
        }
    }


    /// <summary>
    /// Returns the label data for one laboratory reception of the current center: patient and
    /// doctor details, plus done-service labels grouped by service-detail group.
    /// </summary>
    public async Task<GetReceptionLabelResponse> GetLabelsAsync(int receptionId)
    {
        var center = _centerService.GetCenterId();
        var receptions = _context.Receptions
            .Include(x => x.DoneServices).ThenInclude(x => x.CenterServiceDetail).ThenInclude(x => x!.ServiceDetail)
            .ThenInclude(x => x!.ServiceDetailLabel)

            .AsSplitQuery()
            .Include(x => x.Patient).ThenInclude(x => x!.User)
            .Include(x => x.Doctor).ThenInclude(x => x!.User)
            .FilterCenter(center)
            .Where(x => x.Id == receptionId && x.Department.Type == DepartmentType.Laboratory);


        // The Select projection is translated to SQL, and EF Core ignores the Include calls above
        // when a query ends in such a projection. Done services hidden from label printing are
        // left out, and each label uses the detail's Label, or its Title when Label is null.
        var now = await receptions.Select(x =>
                    new GetReceptionLabelResponse()
                    {
                        Info = new ReceptionLabelInfoResponse()
                        {
                            DoctorFullName = x.GetDoctorName(),
                            ReceptionCustomId = x.CustomId,
                            ReceptionDate = x.ReceptionDate,
                            Patient = new ReceptionLabelInfoResponse.PatientDto()
                            {
                                FullName = x.Patient.GetFullName(),
                                Age = x.Patient.User.BirthDate.CalculateAge(),
                                Gender = x.Patient.User.Gender.GetDisplayName(),
                                NationalCode = x.Patient.User.NationalCode,
                            },
                        },
                        LabelGroups = x.DoneServices
                            .Where(ds => !ds.CenterServiceDetail.ServiceDetail.DoNotShowInPrintLabLabel).GroupBy(g =>
                                new { g.CenterServiceDetail.ServiceDetail.GroupId, g.CenterServiceDetail.ServiceDetail.ServiceDetailGroup.Name })
                            .Select(d => new ReceptionLabelResponse
                            {
                                Name = d.Key.Name,
                                Labels = d.Select(ds => ds.CenterServiceDetail.ServiceDetail.Label ??
                                                         ds.CenterServiceDetail.ServiceDetail.Title).ToList()!
                            }).ToList()
                    })
                .FirstOrDefaultAsync();


        // A missing id, a reception of another center or one outside a laboratory department all
        // give no row and throw a BadRequestException.
        if (now == null)
            throw new BadRequestException("اطلاعات پذیرش (آزمایشگاه) یافت نشد");

        return now;
    }
}
