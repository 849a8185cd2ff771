/*
 * Stores each centre's column layout for dynamic reports and computes the figures of its yearly
 * and monthly reports from receptions, done services, used materials, costs and patient
 * dependents. Every public method first reads the current centre from the centre service and
 * narrows each query with FilterCenter for that centre. A report call builds a reception query
 * over a Persian date window and loads the DynamicReportSetting by id. It then turns each enabled
 * leaf column into a value chosen by its CalculationType and places those values between the
 * setting's additional rows. Three yearly reports share HandleReport, and the others compute their
 * figures in local functions, while CreateAsync and GetAsync write and read the layout as a tree
 * of head columns, children and grandchildren.
 */
using System.Globalization;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DynamicReport;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.DynamicReport;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using CalculationType = VelraNo.Domain.Entities.DynamicReport.CalculationType;
using DynamicReportType = VelraNo.Shared.AppEnums.DynamicReportType;

namespace VelraNo.Infrastructure.Services;

public partial class DynamicReportService : IDynamicReportService, IScopedDependency
{
    /// <summary>
    /// Every method runs its queries on this one context and awaits each before starting the next;
    /// EF Core does not support overlapping operations on a single context instance.
    /// </summary>
    private readonly ApplicationDbContext _context;
    /// <summary>
    /// Supplies the centre that every method passes to FilterCenter, and that CreateAsync stamps on
    /// a new report through SetCenter.
    /// </summary>
    private readonly ICenterService _centerService;

    public DynamicReportService(ApplicationDbContext context, ICenterService centerService)
    {
        _context = context;
        _centerService = centerService;
    }

    /// <summary>
    /// Saves the layout of one report type for the current centre. It looks up the stored report of
    /// that type and rewrites it, and adds a new one only when none is found. Both paths build the
    /// same column tree from the request and end with a single SaveChangesAsync.
    /// </summary>
    public async Task CreateAsync(UpdateDynamicReportDto request)
    {
        var centerInfo = _centerService.GetCenterId();

        // The lookup is by ReportType within the centre and the entity is tracked, which lets the
        // update path below change its properties and have them saved without an explicit Update
        // call.
        var report = await _context.DynamicReports.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.ReportType == request.ReportType);

        if (report == null)
        {
            // Ids are 1-based positions within the parent list and restart at every level. For
            // example, with two head columns the second gets Id 2, while the first child of each
            // head column gets Id 1, so an id is unique only among its siblings. Head columns copy
            // the text; child and grandchild columns copy type, width and colours.
            report = new()
            {
                Title = request.Title,
                ReportType = request.ReportType,
                Columns = request.Columns.Select((x, i) => new DynamicReportHeadColumn
                {
                    Id = i + 1,
                    Text = x.Text,
                    ColumnType = x.ColumnType,
                    Width = x.Width,
                    BackgroundColor = x.BackgroundColor,
                    Color = x.Color,
                    Children = x.Children.Select((c, index) => new DynamicReportChildColumn
                    {
                        Id = index + 1,
                        ColumnType = c.ColumnType,
                        Width = c.Width,
                        BackgroundColor = c.BackgroundColor,
                        Color = c.Color,
                        Children = c.Children.Select((ch, cIndex) => new DynamicReportChildColumn
                        {
                            Id = cIndex + 1,
                            ColumnType = ch.ColumnType,
                            Width = ch.Width,
                            BackgroundColor = ch.BackgroundColor,
                            Color = ch.Color
                        }).ToList()
                    }).ToList()
                }).ToList()
            };

            // The centre is stamped before Add so that the next lookup of this type through
            // FilterCenter for this centre finds the new report.
            report.SetCenter(centerInfo);
            // Add only queues the insert; nothing reaches the database until the SaveChangesAsync
            // below.
            _context.DynamicReports.Add(report);

            // Awaited before SaveChangesAsync, so any changes it makes on this context join the
            // same save as the new report.
            await RemoveOldSettingAsync(centerInfo, request.ReportType);

            await _context.SaveChangesAsync();
            // Returning here keeps the update steps below from running on the report just created.
            return;
        }

        // From here the report found by the lookup is updated in place; ReportType already equals
        // the request's value because it was the lookup key.
        report.Title = request.Title;
        report.ReportType = request.ReportType;
        // The whole column list is replaced, not merged, and ids are numbered from 1 again, so a
        // column that moved position gets its new position as its id.
        report.Columns = request.Columns.Select((x, i) => new DynamicReportHeadColumn
        {
            Id = i + 1,
            Text = x.Text,
            ColumnType = x.ColumnType,
            Width = x.Width,
            BackgroundColor = x.BackgroundColor,
            Color = x.Color,
            Children = x.Children.Select((c, index) => new DynamicReportChildColumn
            {
                Id = index + 1,
                ColumnType = c.ColumnType,
                Width = c.Width,
                BackgroundColor = c.BackgroundColor,
                Color = c.Color,
                Children = c.Children.Select((ch, cIndex) => new DynamicReportChildColumn
                {
                    Id = cIndex + 1,
                    ColumnType = ch.ColumnType,
                    Width = ch.Width,
                    BackgroundColor = ch.BackgroundColor,
                    Color = ch.Color
                }).ToList()
            }).ToList()
        }).ToList();
        await RemoveOldSettingAsync(centerInfo, request.ReportType);
        // One save writes the updated title and columns together with any changes
        // RemoveOldSettingAsync made on this context.
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Reads the stored layout of one report type for the current centre and maps it back to the
    /// request DTO, so the same shape can be edited and sent to CreateAsync. Head columns return
    /// text and type only, child columns return type, width and colours, and no ids are returned;
    /// CreateAsync numbers them again on the next save.
    /// </summary>
    public async Task<UpdateDynamicReportDto> GetAsync(Shared.AppEnums.DynamicReportType reportType)
    {
        var centerInfo = _centerService.GetCenterId();

        var result = await _context.DynamicReports.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.ReportType == reportType);

        // A missing report yields a new DTO with default property values rather than null, so
        // callers need no null check.
        if (result is null) return new UpdateDynamicReportDto();

        return new UpdateDynamicReportDto
        {
            Title = result.Title,
            ReportType = result.ReportType,
            Columns = result.Columns.Select(x => new UpdateDynamicReportDto.DynamicReportHeadColumn
            {
                Text = x.Text,
                ColumnType = x.ColumnType,
                Children = x.Children.Select(c => new UpdateDynamicReportDto.DynamicReportChildColumn
                {
                    ColumnType = c.ColumnType,
                    Width = c.Width,
                    BackgroundColor = c.BackgroundColor,
                    Color = c.Color,
                    Children = c.Children.Select(ch => new UpdateDynamicReportDto.DynamicReportChildColumn
                    {
                        ColumnType = ch.ColumnType,
                        Width = ch.Width,
                        BackgroundColor = ch.BackgroundColor,
                        Color = ch.Color
                    }).ToList()
                }).ToList()
            }).ToList()
        };
    }

    /// <summary>
    /// Yearly income statement: builds the Persian-year reception query, loads the chosen setting
    /// and hands both to HandleReport, which computes every figure.
    /// </summary>
    public async Task<DynamicReportResponse> CenterIncomeStatementAsync(int year, int settingId)
    {
        var centerInfo = _centerService.GetCenterId();

        // The Persian year runs from 1 Farvardin to the last day of Esfand, as the year of the
        // other reports of this service does. The dates come from FindDatesInRangeService
        // in Year mode and are turned into the integer form used by ReceptionDate, so receptions
        // are matched by membership in that set. The same window is built in every yearly report
        // below, so change them together.
        var query = DateTimeToIntProvider.ConvertToIntRange(new FindDatesInRangeService(FindDatesMode.Year).GetDates(new DateTime(year, 1, 1, new PersianCalendar()), new DateTime(year, 12, new PersianCalendar().GetDaysInMonth(year, 12), new PersianCalendar())));

        // Each reception date is folded into the integer year*10000+month*100+day from the
        // DateTime's own components; for example 21 March 2024 gives 20240321. The query is only
        // composed here and runs later, nested inside the queries in HandleReport.
        var receptionQuery = _context.Receptions.FilterCenter(centerInfo).Where(x => query.Contains(x.ReceptionDate.Year * 10000 + x.ReceptionDate.Month * 100 + x.ReceptionDate.Day));

        // The setting is also looked up within the centre, so an id that exists only for another
        // centre ends in the same not-found exception as an id that does not exist.
        var reportSetting = await _context.DynamicReportSettings.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == settingId);
        if (reportSetting == null) throw new Exception(CustomExceptions.DynamicReportSettingNotFoundException);

        return await HandleReport(year, reportSetting, receptionQuery, centerInfo);
    }


    /// <summary>
    /// Goes through the same steps as CenterIncomeStatementAsync and calls HandleReport with the
    /// same arguments, so what it returns depends on the chosen setting alone.
    /// </summary>
    public async Task<DynamicReportResponse> SubsidyBreakdownReportAsync(int year, int settingId)
    {
        var centerInfo = _centerService.GetCenterId();

        var query = DateTimeToIntProvider.ConvertToIntRange(new FindDatesInRangeService(FindDatesMode.Year).GetDates(new DateTime(year, 1, 1, new PersianCalendar()), new DateTime(year, 12, new PersianCalendar().GetDaysInMonth(year, 12), new PersianCalendar())));

        var receptionQuery = _context.Receptions.FilterCenter(centerInfo).Where(x => query.Contains(x.ReceptionDate.Year * 10000 + x.ReceptionDate.Month * 100 + x.ReceptionDate.Day));

        var reportSetting = await _context.DynamicReportSettings.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == settingId);
        if (reportSetting == null) throw new Exception(CustomExceptions.DynamicReportSettingNotFoundException);

        return await HandleReport(year, reportSetting, receptionQuery, centerInfo);
    }

    /// <summary>
    /// Computes the income figures for every reception in receptionQuery and lays them out by the
    /// setting. Done services, costs and used materials are loaded once up front, and the local
    /// functions sum over those lists. The functions are called only from the row switch at the
    /// end, once per cell, so a figure is recomputed for each leaf that asks for it. totalDocInput
    /// re-runs every function it adds up, including the database sum inside discounts.
    /// </summary>
    public async Task<DynamicReportResponse> HandleReport(int year, DynamicReportSetting reportSetting, IQueryable<Reception> receptionQuery, BaseCenterDto centerInfo)
    {
        // The Includes load the reception, its department and the service detail that the local
        // filters below read. Everything before AsEnumerable is translated to SQL, including the
        // receptionQuery subquery and the cancel filter; the trailing cancel filter repeats that
        // check in memory. The result is a lazy sequence, so the dental check below and the ToList
        // further down each run the database query.
        var doneServices = _context.DoneServices
            .AsNoTracking()
            .Include(x => x.CenterServiceDetail)
            .Include(x => x.Reception)
                .ThenInclude(x => x.Doctor)
            .Include(x => x.Reception)
                .ThenInclude(x => x.ReferenceDoctor)
            .Include(x => x.Reception)
                .ThenInclude(x => x.Department)
            .FilterCenter(centerInfo)
            .Where(x => receptionQuery.Any(r => r.Id == x.ReceptionId))
            .Where(x => x.Reception.StatusId != ReceptionStatus.Cancel)
            .AsEnumerable()
            .Where(x => x.Reception.StatusId != ReceptionStatus.Cancel);

        // Stays null when no done service has a price chart; secondLevelDocState adds its extra
        // term only when this set has been loaded.
        HashSet<int>? dentalServicePriceIds = null;

        // if contains dentalServices
        if (doneServices.Any(x => x.ServicePriceChartId.HasValue))
        {
            // All dental prices of the centre are read and their chart ids collected in memory;
            // the HashSet drops repeated ids.
            dentalServicePriceIds = _context.DentalServicePrices
                .FilterCenter(centerInfo)
                .AsEnumerable()
                .Select(x => x.ServicePriceChartId).ToHashSet();
        }

        // Costs of receptions in the window are loaded with their category and grouped by
        // reception in memory; costs() flattens the groups again, so the grouping does not change
        // its total.
        var cost = _context.Costs
                .FilterCenter(centerInfo)
                .Include(x => x.Category)
                .Where(x => receptionQuery.Any(r => r.Id == x.ReceptionId))
                .ToList()
                .GroupBy(d => d.ReceptionId)
                .ToList();
        // Materialising once lets every local function below filter this list instead of querying
        // again.
        var serviceResult = doneServices.ToList();
        // Used materials of non-cancelled receptions in the window are loaded once with their
        // material and material group; secondLevelDocStateMaterials sums this list.
        var materialResult = await _context.UsedMaterials
            .FilterCenter(centerInfo)
            .Include(x => x.MaterialInsuranceAmount.Material).ThenInclude(m => m.MaterialGroup)
            .Where(x => receptionQuery.Any(r => r.Id == x.ReceptionId))
            .Where(x => x.Reception.StatusId != ReceptionStatus.Cancel)
            .ToListAsync();

        // Self-pay services outside the laboratory and paraclinic departments: the reception has
        // no insurance id and a zero insurance share, and the row is not a package and has a
        // service detail. A reception with no department passes both department checks, since null
        // differs from each type. Each row adds Count*UnitCost; for example 3 × 50,000 adds
        // 150,000. Rows with a price chart or a pharmacy drug are not excluded here.
        decimal services()
        {
            var result = serviceResult
                .Where(x => !x.IsPackage)
                .Where(x => x.Reception.InsuranceId == null)
                .Where(x => x.Reception.InsuranceShare == 0)
                .Where(x => x.CenterServiceDetailId != 0)
                .Where(x => x.Reception.Department?.Type != DepartmentType.Laboratory)
                .Where(x => x.Reception.Department?.Type != DepartmentType.ParaClinic)
                .Sum(x => x.Count * x.UnitCost);

            return result;
        }

        // Same self-pay filters as services(), keeping only rows whose reception belongs to a
        // laboratory department; a null department fails the equality and is left out.
        decimal laboratory()
        {
            var result = serviceResult
                .Where(x => !x.IsPackage)
                .Where(x => x.Reception.InsuranceId == null)
                .Where(x => x.Reception.InsuranceShare == 0)
                .Where(x => x.CenterServiceDetailId != 0)
                .Where(x => x.Reception.Department?.Type == DepartmentType.Laboratory)
                .Sum(x => x.Count * x.UnitCost);

            return result;
        }

        // Same self-pay filters, keeping only receptions of a paraclinic department.
        decimal radiology()
        {
            var result = serviceResult
                .Where(x => !x.IsPackage)
                .Where(x => x.Reception.InsuranceId == null)
                .Where(x => x.Reception.InsuranceShare == 0)
                .Where(x => x.CenterServiceDetailId != 0)
                .Where(x => x.Reception.Department?.Type == DepartmentType.ParaClinic)
                .Sum(x => x.Count * x.UnitCost);

            return result;
        }

        // Self-pay, non-package rows that carry a price chart, whatever their department or
        // service detail.
        decimal dentistry()
        {
            var result = serviceResult
                .Where(x => !x.IsPackage)
                .Where(x => x.Reception.InsuranceId == null)
                .Where(x => x.Reception.InsuranceShare == 0)
                .Where(x => x.ServicePriceChartId.HasValue)
                .Sum(x => x.Count * x.UnitCost);

            return result;
        }

        // Self-pay, non-package rows tied to a pharmacy drug, whatever their department.
        decimal medicines()
        {
            var result = serviceResult
                .Where(x => !x.IsPackage)
                .Where(x => x.Reception.InsuranceId == null)
                .Where(x => x.Reception.InsuranceShare == 0)
                .Where(x => x.PharmacyDrugId.HasValue)
                .Sum(x => x.Count * x.UnitCost);

            return result;
        }

        // Supplementary insurance share of the done services whose reception has an insurance id.
        decimal secondLevelDocStateServices()
        {
            var result = serviceResult
                .Where(x => x.Reception.InsuranceId != null)
                .Sum(x => x.SupplementInsuranceShareAmount);

            return result;
        }

        // Supplementary insurance share of the used materials whose reception has an insurance id.
        decimal secondLevelDocStateMaterials()
        {
            var result = materialResult
                .Where(x => x.Reception.InsuranceId != null)
                .Sum(x => x.SupplementInsuranceShareAmount);

            return result;
        }

        // Supplementary insurance share of the package rows of insured receptions.
        decimal secondLevelDocStatePackages()
        {
            var result = serviceResult
                .Where(x => x.IsPackage)
                .Where(x => x.Reception.InsuranceId != null)
                .Sum(x => x.SupplementInsuranceShareAmount);

            return result;
        }

        // Adds the three supplementary-share sums, then adds the self-pay cost of further rows
        // when the dental prices were loaded.
        decimal secondLevelDocState()
        {
            var result = secondLevelDocStateServices()
                       + secondLevelDocStateMaterials()
                       + secondLevelDocStatePackages();

            // if contains dentalServices
            if (dentalServicePriceIds != null)
            {
                // This extra term sums Count*UnitCost over self-pay, non-package rows that have no
                // price chart. For example, if such rows are worth 400,000 and the three shares
                // total 250,000, the result is 650,000. When no done service has a price chart the
                // set stays null and only the shares are returned.
                result += serviceResult
                .Where(x => !x.IsPackage)
                .Where(x => x.Reception.InsuranceId == null)
                .Where(x => x.Reception.InsuranceShare == 0)
                // بدون چارت خدمات دندانپزشکی
                .Where(x => x.ServicePriceChartId == null)
                // بدون خدمات آزمایشگاه و پاراکلینیک
                .Where(x => x.ServicePriceChartId == null
                         || x.CenterServiceDetail == null
                         || (
                                x.Reception.Department?.Type != DepartmentType.Laboratory
                             && x.Reception.Department?.Type != DepartmentType.ParaClinic
                            )
                )
                .Sum(x => x.Count * x.UnitCost);
            }

            return result;
        }

        // Sums the price of every cost of every reception in the window.
        decimal costs()
            => cost.SelectMany(c => c).Sum(c => c.Price);

        // receptionQuery is summed in the database on each call and has no status filter, so the
        // discount fields of every reception in the window count, cancelled ones included. The
        // second-level state is subtracted and the result is floored at zero.
        decimal discounts()
        {
            var result = receptionQuery
                .Sum(x => x.CenterDiscount + x.DoctorDiscount + x.ServiceDiscount) - secondLevelDocState();

            // For example, discounts of 500,000 against a second-level state of 700,000 give
            // -200,000, which is returned as 0.
            return result < 0 ? 0 : result;
        }

        // For example, services 1,000, laboratory 200, radiology 100, dentistry 0, medicines 50
        // and second-level 300, less discounts of 150, give 1,500. Each part is recomputed on
        // every call.
        decimal totalDocInput()
        {
            return services()
                   + laboratory()
                   + radiology()
                   + dentistry()
                   + medicines()
                   + secondLevelDocState()
                   - discounts()
                ;
        }

        // Maps a section to its hide flag in the setting; any other section is never hidden.
        bool shouldHide(DynamicReportSection section)
        {
            return section switch
            {
                DynamicReportSection.Matters => reportSetting.HideCosts,
                DynamicReportSection.Income => reportSetting.HideIncomes,
                DynamicReportSection.Remaining => reportSetting.HideRemaining,
                _ => false
            };
        }

        // Additional rows are matched by the enum member's name as text and by section, and the
        // first match is taken. All three lookups use the CenterIncome type, so every report
        // routed through HandleReport shows the CenterIncome additional rows.
        var matterRow = reportSetting.Additional_Rows.FirstOrDefault(r => r.Type == DynamicReportType.CenterIncome.ToString() && r.Section == DynamicReportSection.Matters);
        var incomeRow = reportSetting.Additional_Rows.FirstOrDefault(r => r.Type == DynamicReportType.CenterIncome.ToString() && r.Section == DynamicReportSection.Income);
        var remainingRow = reportSetting.Additional_Rows.FirstOrDefault(r => r.Type == DynamicReportType.CenterIncome.ToString() && r.Section == DynamicReportSection.Remaining);
        // Only the first level under each head column becomes a computed row; a head column with
        // null Children contributes nothing.
        var report = reportSetting.Columns.SelectMany(c => c.Children ?? []);

        // Rows always holds four lists in a fixed order: matters, income, computed leaves and
        // remaining, and a hidden or missing part yields an empty list, so each position keeps its
        // meaning. Leaves are dropped when disabled or when their section is hidden; a leaf with
        // no section takes the enum's default value. A CalculationType with no arm gets an empty
        // string.
        return new DynamicReportResponse
        {
            Header = reportSetting.ReportTitle,
            Footer = reportSetting.Footer,
            Title = reportSetting.Title,
            Rows = new List<List<DynamicReportRowResponse>>
            {
                !shouldHide(DynamicReportSection.Matters)
                ? matterRow?.Cells.Cast<DynamicReportRowResponse>().ToList() ?? []
                : [],
                !shouldHide(DynamicReportSection.Income)
                ? incomeRow?.Cells.Cast<DynamicReportRowResponse>().ToList() ?? []
                : [],
                report
                    ?.Where(h => !h.Disable.GetValueOrDefault()) //might happen
                    .Where(h => !shouldHide(h.Section.GetValueOrDefault()))
                    ?.Select(c => new DynamicReportRowResponse
                    {
                        Id = c.Id,
                        Title = c.Text,
                        Value = c.CalculationType switch
                        {
                            CalculationType.Services => services().SeparateMoneySections(),
                            CalculationType.Laboratory => laboratory().SeparateMoneySections(),
                            CalculationType.Radiology => radiology().SeparateMoneySections(),
                            CalculationType.Dentistry => dentistry().SeparateMoneySections(),
                            CalculationType.Medicines => medicines().SeparateMoneySections(),
                            CalculationType.SecondLevelDocState => secondLevelDocState().SeparateMoneySections(),
                            CalculationType.Costs => costs().SeparateMoneySections(),
                            CalculationType.Discounts => discounts().SeparateMoneySections(),
                            CalculationType.TotalDocInput => totalDocInput().SeparateMoneySections(),
                            CalculationType.NonCostInput => (totalDocInput() - costs()).SeparateMoneySections(),
                            _ => ""
                        }
                    }).ToList() ?? [],
                remainingRow?.Cells.Count > 0
                ? remainingRow.Cells.Cast<DynamicReportRowResponse>().ToList()
                : [],
            }
        };
    }

    /// <summary>
    /// Counts patients and receptions of a Persian year against patient dependents. The dependents
    /// of every patient with a reception in the window are loaded once. The three local counts run
    /// only when a leaf asks for them, and each queries receptionQuery again. Values are doubles
    /// formatted by SeparateMoneySections.
    /// </summary>
    public async Task<DynamicReportResponse> ReceptionBreakdownReportAsync(int year, int settingId)
    {
        var centerInfo = _centerService.GetCenterId();

        var query = DateTimeToIntProvider.ConvertToIntRange(new FindDatesInRangeService(FindDatesMode.Year).GetDates(new DateTime(year, 1, 1, new PersianCalendar()), new DateTime(year, 12, new PersianCalendar().GetDaysInMonth(year, 12), new PersianCalendar())));

        var receptionQuery = _context.Receptions.FilterCenter(centerInfo).Where(x => query.Contains(x.ReceptionDate.Year * 10000 + x.ReceptionDate.Month * 100 + x.ReceptionDate.Day));

        var reportSetting = await _context.DynamicReportSettings.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == settingId);
        if (reportSetting == null) throw new Exception(CustomExceptions.DynamicReportSettingNotFoundException);

        // Loaded into memory once and shared by both dependency counts; the patient filter runs in
        // SQL as a subquery over the window.
        var dependencyQuery = await _context.PatientServiceDependents
           .FilterCenter(centerInfo)
           .Where(x => receptionQuery.Any(r => r.PatientId == x.PatientId))
           .Include(x => x.Patient)
           .ToListAsync();


        // Loads one projected row per reception, including the patient's name and national code,
        // then keeps one row per calendar day, patient and national code. For example, a patient
        // received twice on one day counts once, and a patient received on two days counts twice.
        double TotalPatientCount()
        {
            var receptions = receptionQuery
                .Select(r => new UniqueReceptionListDto
                {
                    ReceptionId = r.Id,
                    ReceptionDate = r.ReceptionDate.Date,
                    PatientId = r.Patient.Id,
                    PatientName = r.Patient.User.FirstName + " " + r.Patient.User.LastName,
                    NationalCode = r.Patient.User.NationalCode
                })
                .ToList();

            // Dividing by 1D only turns the count into a double, and Math.Ceiling leaves a whole
            // number unchanged, so 7 distinct visits give 7.0.
            return Math.Ceiling(receptions.DistinctBy(x => new { x.ReceptionDate, x.PatientId, x.NationalCode }).Count() / 1D);
        }

        // Counts receptions, not distinct patients, whose patient has no dependent record; the
        // patient ids from the loaded list are sent with the query. A patient with three
        // receptions and no dependents adds 3.
        double NonDependencyPatientCount()
        {
            return Math.Ceiling(receptionQuery
                .Where(x => !dependencyQuery.Select(d => d.PatientId).Contains(x.PatientId))
                .Count() / 1D);
        }

        // Loads the window's receptions into memory and joins them to dependents by patient id. A
        // reception whose patient has two dependents yields two joined pairs, and grouping by
        // reception id turns them back into one. The result is the number of receptions whose
        // patient has at least one dependent.
        double DependencyPatientCount()
        {
            return Math.Ceiling(receptionQuery.AsEnumerable().Join(dependencyQuery,
                    reception => reception.PatientId,
                    dependency => dependency.PatientId,
                    (reception, dependency) => new
                    {
                        ReceptionId = reception.Id,
                        DependencyId = dependency.Id
                    }).GroupBy(x => x.ReceptionId)
                .Count() / 1D);
        }

        // Same mapping from section to hide flag as in HandleReport.
        bool shouldHide(DynamicReportSection section)
        {
            return section switch
            {
                DynamicReportSection.Matters => reportSetting.HideCosts,
                DynamicReportSection.Income => reportSetting.HideIncomes,
                DynamicReportSection.Remaining => reportSetting.HideRemaining,
                _ => false
            };
        }

        // These lookups use the ReceptionBreakdownStatement type, so only additional rows saved
        // for that type appear here.
        var matterRow = reportSetting.Additional_Rows.FirstOrDefault(r => r.Type == DynamicReportType.ReceptionBreakdownStatement.ToString() && r.Section == DynamicReportSection.Matters);
        var incomeRow = reportSetting.Additional_Rows.FirstOrDefault(r => r.Type == DynamicReportType.ReceptionBreakdownStatement.ToString() && r.Section == DynamicReportSection.Income);
        var remainingRow = reportSetting.Additional_Rows.FirstOrDefault(r => r.Type == DynamicReportType.ReceptionBreakdownStatement.ToString() && r.Section == DynamicReportSection.Remaining);
        var report = reportSetting.Columns.SelectMany(c => c.Children ?? []);


        // Same four-list layout as HandleReport: matters, income, computed leaves and remaining.
        // Hidden or missing parts give empty lists, and a CalculationType this report does not
        // compute gets an empty string.
        return new DynamicReportResponse
        {
            Header = reportSetting.ReportTitle,
            Footer = reportSetting.Footer,
            Title = reportSetting.Title,
            Rows = new List<List<DynamicReportRowResponse>>
            {
                !shouldHide(DynamicReportSection.Matters)
                ? matterRow?.Cells.Cast<DynamicReportRowResponse>().ToList() ?? new List<DynamicReportRowResponse>()
                : [],
                !shouldHide(DynamicReportSection.Income)
                ? incomeRow?.Cells.Cast<DynamicReportRowResponse>().ToList() ?? new List<DynamicReportRowResponse>()
                : [],
                report
                    ?.Where(h => !h.Disable.GetValueOrDefault()) //might happen
                    ?.Where(h => !shouldHide(h.Section.GetValueOrDefault()))
                    ?.Select(x => new DynamicReportRowResponse
                    {
                        Id = x.Id,
                        Title = x.Text,
                        Value = x.CalculationType switch
                        {
                            CalculationType.TotalPatientCount => TotalPatientCount().SeparateMoneySections(),
                            CalculationType.PatientCountWithoutDependency => NonDependencyPatientCount().SeparateMoneySections(),
                            CalculationType.PatientCountWithDependency => DependencyPatientCount().SeparateMoneySections(),
                            _ => ""
                        }
                    })
                    .ToList() ?? new List<DynamicReportRowResponse>(),
                remainingRow?.Cells.Count > 0
                ? remainingRow.Cells.Cast<DynamicReportRowResponse>().ToList()
                : [],
            },
        };
    }

    /// <summary>
    /// Monthly patient counts. Unlike the yearly reports, the window is an inclusive range between
    /// two integers rather than a set of days, and the counts are cast to int.
    /// </summary>
    public async Task<DynamicReportResponse> DoctorMonthlyReportAsync(int year, int month, int settingId)
    {
        var centerInfo = _centerService.GetCenterId();

        // The year and month are Persian, as the month's length from PersianCalendar.GetDaysInMonth
        // is, so both ends are built in that calendar. For example, month 2 runs to its day 31.
        int start = DateTimeToIntProvider.ConvertToInt(new DateTime(year, month, 1, new PersianCalendar()));
        int end = DateTimeToIntProvider.ConvertToInt(new DateTime(year, month, new PersianCalendar().GetDaysInMonth(year, month), new PersianCalendar()));

        // A reception matches when its folded year*10000+month*100+day value lies between start
        // and end, both ends included.
        var receptionQuery = _context.Receptions.FilterCenter(centerInfo).Where(x => start <= x.ReceptionDate.Year * 10000 + x.ReceptionDate.Month * 100 + x.ReceptionDate.Day && x.ReceptionDate.Year * 10000 + x.ReceptionDate.Month * 100 + x.ReceptionDate.Day <= end);

        // The dependents are loaded before the setting is checked, so this query runs even when
        // the setting id turns out not to exist.
        var dependencyQuery = await _context.PatientServiceDependents
            .FilterCenter(centerInfo)
            .Where(x => receptionQuery.Any(r => r.PatientId == x.PatientId))
            .Include(x => x.Patient)
            .ToListAsync();

        var reportSetting = await _context.DynamicReportSettings.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == settingId);
        if (reportSetting == null) throw new Exception(CustomExceptions.DynamicReportSettingNotFoundException);

        // Same deduplication as the yearly TotalPatientCount; the cast to int is exact because the
        // count is whole.
        int TotalPatientCount()
        {
            var receptions = receptionQuery
                .Select(r => new UniqueReceptionListDto
                {
                    ReceptionId = r.Id,
                    ReceptionDate = r.ReceptionDate.Date,
                    PatientId = r.Patient.Id,
                    PatientName = r.Patient.User.FirstName + " " + r.Patient.User.LastName,
                    NationalCode = r.Patient.User.NationalCode
                })
                .ToList();

            return (int)Math.Ceiling(receptions.DistinctBy(x => new { x.ReceptionDate, x.PatientId, x.NationalCode }).Count() / 1D);
        }

        // Exact equality is required, so a reception whose discounts fall one unit short of its
        // services cost is not counted.
        int TotalAbsencePatientCount()
        {
            // This keeps only receptions whose three discounts add up to the services' cost, that is, fully
            // discounted ones, and deduplicates them in the same way as TotalPatientCount.
            var receptions = receptionQuery
            .Where(x => x.CenterDiscount + x.DoctorDiscount + x.ServiceDiscount == x.ServicesCost)
            .Select(r => new UniqueReceptionListDto
            {
                ReceptionId = r.Id,
                ReceptionDate = r.ReceptionDate.Date,
                PatientId = r.Patient.Id,
                PatientName = r.Patient.User.FirstName + " " + r.Patient.User.LastName,
                NationalCode = r.Patient.User.NationalCode
            })
            .ToList();

            return (int)Math.Ceiling(receptions.DistinctBy(x => new { x.ReceptionDate, x.PatientId, x.NationalCode }).Count() / 1D);
        }

        // Counts receptions whose patient has no dependent record, as in the yearly report, cast
        // to int.
        int NonDependencyPatientCount()
        {
            return (int)Math.Ceiling(receptionQuery
                .Where(x => !dependencyQuery.Select(d => d.PatientId).Contains(x.PatientId))
                .Count() / 1D);
        }

        // Counts receptions whose patient has at least one dependent; grouping by reception id
        // keeps a patient with several dependents from counting a reception more than once.
        int DependencyPatientCount()
        {
            return (int)Math.Ceiling(receptionQuery.AsEnumerable().Join(dependencyQuery,
                    reception => reception.PatientId,
                    dependency => dependency.PatientId,
                    (reception, dependency) => new
                    {
                        ReceptionId = reception.Id,
                        DependencyId = dependency.Id
                    }).GroupBy(x => x.ReceptionId)
                .Count() / 1D);
        }


        bool shouldHide(DynamicReportSection section)
        {
            return section switch
            {
                DynamicReportSection.Matters => reportSetting.HideCosts,
                DynamicReportSection.Income => reportSetting.HideIncomes,
                DynamicReportSection.Remaining => reportSetting.HideRemaining,
                _ => false
            };
        }

        // These lookups use the DoctorMonthlyStatement type.
        var matterRow = reportSetting.Additional_Rows.FirstOrDefault(r => r.Type == DynamicReportType.DoctorMonthlyStatement.ToString() && r.Section == DynamicReportSection.Matters);
        var incomeRow = reportSetting.Additional_Rows.FirstOrDefault(r => r.Type == DynamicReportType.DoctorMonthlyStatement.ToString() && r.Section == DynamicReportSection.Income);
        var remainingRow = reportSetting.Additional_Rows.FirstOrDefault(r => r.Type == DynamicReportType.DoctorMonthlyStatement.ToString() && r.Section == DynamicReportSection.Remaining);
        var report = reportSetting.Columns.SelectMany(c => c.Children ?? []);

        // Same four-list layout; TotalAbsencePatientCount is the one figure this report adds to
        // those of the yearly breakdown.
        return new DynamicReportResponse
        {
            Header = reportSetting.ReportTitle,
            Footer = reportSetting.Footer,
            Title = reportSetting.Title,
            Rows = new List<List<DynamicReportRowResponse>>
            {
                !shouldHide(DynamicReportSection.Matters)
                ? matterRow?.Cells.Cast<DynamicReportRowResponse>().ToList() ?? new List<DynamicReportRowResponse>()
                : [],
                !shouldHide(DynamicReportSection.Income)
                ? incomeRow?.Cells.Cast<DynamicReportRowResponse>().ToList() ?? new List<DynamicReportRowResponse>()
                : [],
                report
                    ?.Where(h => !h.Disable.GetValueOrDefault()) //might happen
                    .Where(h => !shouldHide(h.Section.GetValueOrDefault()))
                    ?.Select(c => new DynamicReportRowResponse
                    {
                        Id = c.Id,
                        Title = c.Text,
                        Value = c.CalculationType switch
                        {
                            CalculationType.TotalPatientCount => TotalPatientCount().SeparateMoneySections(),
                            CalculationType.TotalAbsencePatientCount => TotalAbsencePatientCount().SeparateMoneySections(),
                            CalculationType.PatientCountWithoutDependency => NonDependencyPatientCount().SeparateMoneySections(),
                            CalculationType.PatientCountWithDependency => DependencyPatientCount().SeparateMoneySections(),
                            _ => ""
                        }
                    })
                    .ToList() ?? new List<DynamicReportRowResponse>(),
                remainingRow?.Cells.Count > 0
                ? remainingRow.Cells.Cast<DynamicReportRowResponse>().ToList()
                : [],
            },
        };
    }

    /// <summary>
    /// Yearly detail statement that delegates to HandleReport, so its figures and additional rows
    /// are those of the CenterIncome type, computed over the whole window rather than reception by
    /// reception.
    /// </summary>
    public async Task<DynamicReportResponse> CenterIncomeDetailStatementAsync(int year, int settingId)
    {
        var centerInfo = _centerService.GetCenterId();

        var query = DateTimeToIntProvider.ConvertToIntRange(new FindDatesInRangeService(FindDatesMode.Year).GetDates(new DateTime(year, 1, 1, new PersianCalendar()), new DateTime(year, 12, new PersianCalendar().GetDaysInMonth(year, 12), new PersianCalendar())));

        var receptionQuery = _context.Receptions.FilterCenter(centerInfo).Where(x => query.Contains(x.ReceptionDate.Year * 10000 + x.ReceptionDate.Month * 100 + x.ReceptionDate.Day));

        var reportSetting = await _context.DynamicReportSettings.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == settingId);
        if (reportSetting == null) throw new Exception(CustomExceptions.DynamicReportSettingNotFoundException);

        return await HandleReport(year, reportSetting, receptionQuery, centerInfo);
    }

    /// <summary>
    /// Computes the income figures reception by reception and sums them over the window. The
    /// additional rows use the CenterIncomeDetailStatement type. Each figure is recomputed for
    /// every leaf that asks for it, and the service list is scanned once per reception.
    /// </summary>
    public async Task<DynamicReportResponse> DoctorSalariesReportAsync(int year, int settingId)
    {
        var centerInfo = _centerService.GetCenterId();

        var query = DateTimeToIntProvider.ConvertToIntRange(new FindDatesInRangeService(FindDatesMode.Year).GetDates(new DateTime(year, 1, 1, new PersianCalendar()), new DateTime(year, 12, new PersianCalendar().GetDaysInMonth(year, 12), new PersianCalendar())));

        var receptionQuery = _context.Receptions.FilterCenter(centerInfo).Where(x => query.Contains(x.ReceptionDate.Year * 10000 + x.ReceptionDate.Month * 100 + x.ReceptionDate.Day));

        var reportSetting = await _context.DynamicReportSettings.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == settingId);
        if (reportSetting == null) throw new Exception(CustomExceptions.DynamicReportSettingNotFoundException);

        // Beyond the SQL filters, rows are narrowed in memory to receptions with no insurance id
        // and a zero insurance share, so every figure below starts from self-pay receptions. The
        // sequence is lazy, so both the dental check and the list below run the database query.
        var doneServices = _context.DoneServices
            .AsNoTracking()
            .Include(x => x.CenterServiceDetail)
            .Include(x => x.Reception)
                .ThenInclude(x => x.Doctor)
            .Include(x => x.Reception)
                .ThenInclude(x => x.ReferenceDoctor)
            .Include(x => x.Reception)
                .ThenInclude(x => x.Department)
            .FilterCenter(centerInfo)
            .Where(x => receptionQuery.Any(r => r.Id == x.ReceptionId))
            .Where(x => x.Reception.StatusId != ReceptionStatus.Cancel)
            .AsEnumerable()
            .Where(x => x.Reception.StatusId != ReceptionStatus.Cancel)
            .Where(x => x.Reception.InsuranceId == null)
            .Where(x => x.Reception.InsuranceShare == 0);

        // Stays null unless some self-pay done service has a price chart; secondLevelDocState(r)
        // adds its dental term only when this set is loaded.
        HashSet<int>? dentalServicePriceIds = null;

        // if contains dentalServices
        if (doneServices.Any(x => x.ServicePriceChartId.HasValue))
        {
            dentalServicePriceIds = _context.DentalServicePrices
                .FilterCenter(centerInfo)
                .AsEnumerable()
                .Select(x => x.ServicePriceChartId).ToHashSet();
        }

        // Packages and rows without a service detail are dropped once here, so the per-reception
        // functions below need not repeat those filters.
        var serviceResult = doneServices
            .Where(x => !x.IsPackage)
            .Where(x => x.CenterServiceDetailId != 0)
            .ToList();

        // کل بیمار بیمه باشه
        var primaryInsuranceMaterialResult = await _context.UsedMaterials
            .FilterCenter(centerInfo)
            .Include(x => x.MaterialInsuranceAmount.Material).ThenInclude(m => m.MaterialGroup)
            .Where(x => receptionQuery.Any(r => r.Id == x.ReceptionId))
            .Where(x => x.Reception.StatusId != ReceptionStatus.Cancel)
            .Where(x => x.Reception.InsuranceId != null)
            .ToListAsync();

        // Sums Count*UnitCost over the reception's rows in serviceResult across all departments;
        // rows are matched to the reception by their reception id.
        decimal services(Reception r)
        {
            var result = serviceResult
                .Where(x => x.Reception.Id == r.Id)
                .Sum(x => x.Count * x.UnitCost);

            return result;
        }


        // The reception's rows in a laboratory department; a reception with no department
        // contributes nothing.
        decimal laboratory(Reception r)
        {
            var result = serviceResult.Where(x => x.Reception.Id == r.Id)
                .Where(x => x.Reception.Department?.Type == DepartmentType.Laboratory)
                .Sum(x => x.Count * x.UnitCost);

            return result;
        }

        // The reception's rows in a paraclinic department.
        decimal radiology(Reception r)
        {
            var result = serviceResult.Where(x => x.Reception.Id == r.Id)
                .Where(x => x.Reception.Department?.Type == DepartmentType.ParaClinic)
                .Sum(x => x.Count * x.UnitCost);

            return result;
        }

        // The reception's rows that carry a price chart.
        decimal dentistry(Reception r)
        {
            var result = serviceResult.Where(x => x.Reception.Id == r.Id)
                .Where(x => x.ServicePriceChartId.HasValue)
                .Sum(x => x.Count * x.UnitCost);

            return result;
        }

        // The reception's rows tied to a pharmacy drug.
        decimal medicines(Reception r)
        {
            var result = serviceResult.Where(x => x.Reception.Id == r.Id)
                .Where(x => x.PharmacyDrugId.HasValue)
                .Sum(x => x.Count * x.UnitCost);

            return result;
        }

        // Supplementary insurance share of the reception's rows whose reception has an insurance
        // id.
        decimal secondLevelDocStateServices(Reception r)
        {
            var result = serviceResult.Where(x => x.Reception.Id == r.Id)
                .Where(x => x.Reception.InsuranceId != null)
                .Sum(x => x.SupplementInsuranceShareAmount);

            return result;
        }

        // Supplementary insurance share of the reception's materials; the list holds only
        // materials of insured, non-cancelled receptions.
        decimal secondLevelDocStateMaterials(Reception r)
        {
            var result = primaryInsuranceMaterialResult.Where(x => x.Reception.Id == r.Id)
                .Sum(x => x.SupplementInsuranceShareAmount);

            return result;
        }

        // Adds the service and material shares. When the dental prices were loaded, it also adds
        // the cost of the reception's insured rows that carry a price chart.
        decimal secondLevelDocState(Reception r)
        {
            var result = secondLevelDocStateServices(r) + secondLevelDocStateMaterials(r);

            // if contains dentalServices
            if (dentalServicePriceIds != null)
            {
                result += serviceResult
                        .Where(x => x.Reception.Id == r.Id)
                        .Where(x => x.Reception.InsuranceId != null)
                        .Where(x => x.ServicePriceChartId.HasValue)
                        .Sum(x => x.Count * x.UnitCost);
            }

            return result;
        }

        // For example, discounts of 100 + 50 + 30 = 180 against a second-level state of 40 give
        // 140, while a second-level state of 200 gives 0 instead of -20.
        decimal discounts(Reception r)
        {
            var result = r.CenterDiscount + r.DoctorDiscount + r.ServiceDiscount - secondLevelDocState(r);

            return result < 0 ? 0 : result;
        }

        // Same formula as the yearly totalDocInput, applied to one reception; the sum functions
        // below add it up over the window.
        decimal totalDocInput(Reception r)
        {

            return services(r)
                   + laboratory(r)
                   + radiology(r)
                   + dentistry(r)
                   + medicines(r)
                   + secondLevelDocState(r)
                   - discounts(r)
                ;
        }

        // Each sum enumerates receptionQuery afresh, so every call reads the window's receptions
        // from the database and then filters the loaded service list once per reception.
        decimal sumServices()
           => receptionQuery.AsEnumerable().Sum(x => services(x));

        decimal sumLaboratory()
           => receptionQuery.AsEnumerable().Sum(x => laboratory(x));

        decimal sumRadiology()
            => receptionQuery.AsEnumerable().Sum(x => radiology(x));

        decimal sumDentistry()
            => receptionQuery.AsEnumerable().Sum(x => dentistry(x));

        decimal sumMedicines()
            => receptionQuery.AsEnumerable().Sum(x => medicines(x));

        // Adds the per-reception second-level states over the window.
        decimal sumSecondLevelDocState()
           => receptionQuery.AsEnumerable().Sum(x => secondLevelDocState(x));

        // The floor at zero applies to each reception before summing, so one reception's negative
        // difference cannot offset another's positive one; for example 140 and -20 sum to 140, not
        // 120.
        decimal sumDiscounts()
           => receptionQuery.AsEnumerable().Sum(x => discounts(x));

        // Sums the per-reception totals; because discounts are floored per reception, this can
        // differ from applying the formula once to the summed parts.
        decimal sumTotalDocInput()
            => receptionQuery.AsEnumerable().Sum(x => totalDocInput(x));

        // These lookups use the CenterIncomeDetailStatement type.
        var matterRow = reportSetting.Additional_Rows.FirstOrDefault(r => r.Type == DynamicReportType.CenterIncomeDetailStatement.ToString() && r.Section == DynamicReportSection.Matters);
        var incomeRow = reportSetting.Additional_Rows.FirstOrDefault(r => r.Type == DynamicReportType.CenterIncomeDetailStatement.ToString() && r.Section == DynamicReportSection.Income);
        var remainingRow = reportSetting.Additional_Rows.FirstOrDefault(r => r.Type == DynamicReportType.CenterIncomeDetailStatement.ToString() && r.Section == DynamicReportSection.Remaining);
        var report = reportSetting.Columns.SelectMany(c => c.Children ?? []);

        // The hide flags are not consulted here. An additional row appears only when at least one
        // of its cells has a non-blank value, and disabled leaves are dropped whatever their
        // section. Costs and NonCostInput have no arm here, so such leaves get an empty string.
        return new DynamicReportResponse
        {
            Header = reportSetting.ReportTitle,
            Footer = reportSetting.Footer,
            Title = reportSetting.Title,
            Rows = new List<List<DynamicReportRowResponse>>
            {
                matterRow?.Cells.Any(x => x is not null && !string.IsNullOrWhiteSpace(x.Value)) == true
                ? matterRow?.Cells.Cast<DynamicReportRowResponse>().ToList() ?? new List<DynamicReportRowResponse>()
                : [],
                incomeRow?.Cells.Any(x => x is not null && !string.IsNullOrWhiteSpace(x.Value)) == true
                ? incomeRow?.Cells.Cast<DynamicReportRowResponse>().ToList() ?? new List<DynamicReportRowResponse>()
                : [],
                report
                    ?.Where(h => !h.Disable.GetValueOrDefault()) //might happen
                    ?.Select(x => new DynamicReportRowResponse
                    {
                        Id = x.Id,
                        Title = x.Text,
                        Value = x.CalculationType switch
                        {
                            CalculationType.Services => sumServices().SeparateMoneySections(),
                            CalculationType.Laboratory => sumLaboratory().SeparateMoneySections(),
                            CalculationType.Radiology => sumRadiology().SeparateMoneySections(),
                            CalculationType.Dentistry => sumDentistry().SeparateMoneySections(),
                            CalculationType.Medicines => sumMedicines().SeparateMoneySections(),
                            CalculationType.SecondLevelDocState => sumSecondLevelDocState().SeparateMoneySections(),
                            CalculationType.Discounts => sumDiscounts().SeparateMoneySections(),
                            CalculationType.TotalDocInput => sumTotalDocInput().SeparateMoneySections(),
                            _ => ""
                        }
                    })
                    .ToList() ?? new List<DynamicReportRowResponse>(),
                remainingRow?.Cells.Any(x => x is not null && !string.IsNullOrWhiteSpace(x.Value)) == true
                ? remainingRow.Cells.Cast<DynamicReportRowResponse>().ToList()
                : [],
            },
        };
    }

    /// <summary>
    /// Yearly doctor figures for the paramedic salary layout. Done services of the window are
    /// loaded once with their reception and service users. Each enabled leaf is then computed by
    /// CalculateDoctorSalaryLeafSum, and DoctorTax is summed over the setting's doctor ids.
    /// </summary>
    public async Task<DynamicReportResponse> ParamedicDoctorSalariesReportAsync(int year, int settingId)
    {
        var centerInfo = _centerService.GetCenterId();

        // Same Persian-year day set as the other yearly reports; here it is matched in memory
        // against ConvertToInt of each reception date.
        var query = DateTimeToIntProvider.ConvertToIntRange(new FindDatesInRangeService(FindDatesMode.Year).GetDates(new DateTime(year, 1, 1, new PersianCalendar()), new DateTime(year, 12, new PersianCalendar().GetDaysInMonth(year, 12), new PersianCalendar())));

        // AsEnumerable comes before the date filter, so every done service of the centre is loaded
        // and filtered in memory.
        var doneServices = _context.DoneServices
            .AsNoTracking()
            .Include(x => x.Reception).Include(x => x.DoneServiceUsers)
            .FilterCenter(centerInfo)
            .AsEnumerable()
            .Where(x => query.Contains(DateTimeToIntProvider.ConvertToInt(x.Reception.ReceptionDate)))
            .Where(x => x.Reception.StatusId != ReceptionStatus.Cancel)
            .ToList();

        // The setting is loaded after the done services, so a missing setting is reported only
        // after that load.
        var reportSetting = await _context.DynamicReportSettings.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == settingId);
        if (reportSetting == null) throw new Exception(CustomExceptions.DynamicReportSettingNotFoundException);

        // These lookups use the DoctorSalariesReport type.
        var matterRow = reportSetting.Additional_Rows.FirstOrDefault(r => r.Type == DynamicReportType.DoctorSalariesReport.ToString() && r.Section == DynamicReportSection.Matters);
        var incomeRow = reportSetting.Additional_Rows.FirstOrDefault(r => r.Type == DynamicReportType.DoctorSalariesReport.ToString() && r.Section == DynamicReportSection.Income);
        var remainingRow = reportSetting.Additional_Rows.FirstOrDefault(r => r.Type == DynamicReportType.DoctorSalariesReport.ToString() && r.Section == DynamicReportSection.Remaining);
        var report = reportSetting.Columns.SelectMany(c => c.Children ?? []);

        // Additional rows follow the same non-blank rule as the detail statement, and the hide
        // flags are not read. Each leaf yields a task whose Result is read in order. An empty or
        // null DoctorIds list makes the DoctorTax value 0.
        return new()
        {
            Header = reportSetting.ReportTitle,
            Footer = reportSetting.Footer,
            Title = reportSetting.Title,
            Rows = new()
            {

                matterRow?.Cells.Any(x => x is not null && !string.IsNullOrWhiteSpace(x.Value)) == true
                ? matterRow?.Cells.Cast<DynamicReportRowResponse>().ToList() ?? new List<DynamicReportRowResponse>()
                : [],

                incomeRow?.Cells.Any(x => x is not null && !string.IsNullOrWhiteSpace(x.Value)) == true
                ? incomeRow?.Cells.Cast<DynamicReportRowResponse>().ToList() ?? new List<DynamicReportRowResponse>()
                : [],
                report
                    ?.Where(x => !x.Disable.GetValueOrDefault()) //might happen
                    .Select(async x => new DynamicReportRowResponse
                    {
                        Id = x.Id,
                        Title = x.Text,
                        // The doctor tax is summed over the setting's doctors; the other leaves read no doctor.
                        Value = (x.CalculationType == CalculationType.DoctorTax
                            ? (await Task.WhenAll((reportSetting.DoctorIds ?? []).Select(id => CalculateDoctorSalaryLeafSum(x, null, doneServices, id)))).Sum()
                            : await CalculateDoctorSalaryLeafSum(x, null, doneServices, 0)).SeparateMoneySections()
                    }).Select(t => t.Result).ToList()
                    ?? new List<DynamicReportRowResponse>(),
                remainingRow?.Cells.Any(x => x is not null && !string.IsNullOrWhiteSpace(x.Value)) == true
                ? remainingRow.Cells.Cast<DynamicReportRowResponse>().ToList()
                : [],

            }
        };
    }

    /// <summary>
    /// The DoctorTax sum is cast to long, which drops any fraction. For example, 1234.9 becomes 1234. The
    /// switch has no awaits, so the method completes synchronously.
    /// </summary>
    private async Task<long> CalculateDoctorSalaryLeafSum(DynamicReportSettingDataChildType leaf, DynamicReportSettingDataHeadType? parentColumn, IEnumerable<DoneService> serviceResult, int doctorId)
    {
        // Adds the doctor cost of self-pay services where the doctor is the referring doctor to
        // the cost where the doctor is the reception's doctor. Receptions whose clinic id is in
        // the excluded list are skipped. A service whose reception names the same doctor in both
        // roles is counted in both sums; for example a cost of 100 contributes 200.
        decimal sumDoctorCost(List<DoneService> serviceResult)
        {
            // A reception with a null clinic id matches no entry in this list and so is kept.
            var filter = new List<int?>() {
                 9 //بودجه بندی
            };

            var referenceDoctorSum = serviceResult
                .Where(x => x.Reception.ReferenceDocId == doctorId)
                .Where(x => x.Reception.InsuranceId == null)
                .Where(x => !filter.Contains(x.Reception.ClinicId))
                .Sum(x => x.CalculateDoctorCost());

            var doctorSum = serviceResult
                .Where(x => x.Reception.DoctorId == doctorId)
                .Where(x => x.Reception.InsuranceId == null)
                .Where(x => !filter.Contains(x.Reception.ClinicId))
                .Sum(x => x.CalculateDoctorCost());

            return referenceDoctorSum + doctorSum;
        }

        // Services and SpecialServices split the non-package rows by whether they have a
        // product-or-service request. Package takes the doctor cost of package rows,
        // DeductedPackage their gross Count*UnitCost, and Selective is always 0. DoctorTax is the
        // only arm that reads doctorId, and any other type also gives 0.
        return leaf.CalculationType switch
        {
            CalculationType.Services => serviceResult.Where(x => !x.IsPackage && x.ProductOrServiceRequestId == null).Sum(x => x.CalculateDoctorCost()),
            CalculationType.SpecialServices => serviceResult.Where(x => !x.IsPackage).Where(x => x.ProductOrServiceRequestId != null).Sum(x => x.CalculateDoctorCost()),
            CalculationType.Package => serviceResult.Where(x => x.IsPackage).Sum(x => x.CalculateDoctorCost()),
            CalculationType.DeductedPackage => serviceResult.Where(x => x.IsPackage).Sum(x => x.Count * x.UnitCost),
            CalculationType.Selective => 0,
            CalculationType.DoctorTax => (long)sumDoctorCost(serviceResult.ToList()),

            _ => 0
        };

    }
}
