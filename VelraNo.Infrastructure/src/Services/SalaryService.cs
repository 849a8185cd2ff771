/*
 * Records each staff role's monthly worked time as salary-setting rows scoped to the current
 * center, reads those times back, lists monthly salary items, builds per-role insurance and tax
 * lists, and computes tax and insurance deductions from a person's salary receipt.
 * RegisterWorkTimesAsync sends the request's doctor, assistant and secretary arrays through three
 * save helpers. Each helper looks up a row by person id, year and month inside the current center,
 * then updates it or adds a new one. The helpers only stage changes on the shared database
 * context, and one SaveChangesAsync at the end writes them all.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Application.DTOs.Responses.DoctorSalary;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.SalarySetting;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;
using System.Linq.Expressions;

namespace VelraNo.Infrastructure.Services
{
    public partial class SalaryService : ISalaryService, IScopedDependency
    {
        #region ctor

        /// <summary>
        /// Shared by every method here. The save helpers only stage adds and updates on it, so
        /// nothing is written until RegisterWorkTimesAsync calls SaveChangesAsync.
        /// </summary>
        private readonly ApplicationDbContext _context;
        /// <summary>
        /// Provides the current office and clinic. The save helpers use it both to filter lookups
        /// and to stamp new rows, so a row added here is found again by the next lookup for the
        /// same center.
        /// </summary>
        private readonly ICenterService _centerService;
        /// <summary>
        /// The doctor and assistant salary services supply the salary receipts whose benefit and
        /// monthly-work items form the base of the tax and insurance calculations below.
        /// </summary>
        private readonly IDoctorSalaryService _doctorSalaryService;
        private readonly IAssistantSalaryService _assistantSalaryService;
        private readonly ISecretarySalaryService _secretarySalaryService;
        private readonly IMapper _mapper;

        public SalaryService(ApplicationDbContext context, 
                             ICenterService centerService,
                             IDoctorSalaryService doctorSalaryService,
                             IAssistantSalaryService assistantSalaryService,
                             ISecretarySalaryService secretarySalaryService,
                             IMapper mapper)
        {
            _context = context;
            _centerService = centerService;
            _doctorSalaryService = doctorSalaryService;
            _assistantSalaryService = assistantSalaryService;
            _secretarySalaryService = secretarySalaryService;
            _mapper = mapper;
        }

        #endregion


        #region WorkTime

        /// <summary>
        /// Handles one year and month for all three roles. A role whose array is null or empty is
        /// skipped without error, so a request may carry only doctors, for example.
        /// </summary>
        public async Task RegisterWorkTimesAsync(RegisterWorkTimeRequest request)
        {
            await SaveDoctorsWorkTimesAsync(request.Year, request.Month, request.DoctorWorkTimes);
            await SaveAssistantsWorkTimesAsync(request.Year, request.Month, request.AssistantWorkTimes);
            await SaveSecretariesWorkTimesAsync(request.Year, request.Month, request.SecretaryWorkTimes);

            // This one save commits every add and update staged by the three helpers. If a helper
            // throws before this point, nothing staged by this call is written.
            await _context.SaveChangesAsync();
        }

        public async Task<GetWorkTimesResponse> GetWorkTimesAsync(GetWorkTimeRequestParams request)
        {
            // The three reads are awaited one after another in initializer order. An EF Core
            // context does not allow concurrent operations, so running them in parallel on the
            // shared context would fail.
            return new GetWorkTimesResponse()
            {
                Doctors = await GetDoctorListAsWorkTimeAsync(request),
                Assistants = await GetAssistantWorkTime(request),
                Secretaries = await GetSecretaryWorkTime(request),
            };
        }

        #endregion

        #region Common

        public async Task<IEnumerable<SelectListItemDto>> GetMonthlySalaryItemsAsync()
        {
            // Projecting to Id and Title means only those two columns are read. No center filter
            // is applied, so every row of the table is returned.
            return await _context.MonthlySalaryItems.Select(x => new SelectListItemDto() { Id = x.Id, Title = x.Title }).ToListAsync();
        }

        /// <summary>
        /// Builds the insurance list per role for the given month. The helpers take the deduction
        /// type, and each row's Amount is that deduction of the month.
        /// </summary>
        public async Task<GetInsuredAndTaxListResponse> GetInsuredListAsync(GetInsuredAndTaxListRequestParams request)
        {
            return new GetInsuredAndTaxListResponse()
            {
                Doctors = await GetDoctorDataByDeductionAsync(request, DeductionType.Insurance),
                Assistants = await GetInsuredAndTaxListDetailAsync(request, DeductionType.Insurance),
                Secretaries = await GetInsuredAndTaxListAsync(request, DeductionType.Insurance),
            };
        }

        /// <summary>
        /// Same shape as GetInsuredListAsync, with DeductionType.Tax passed to each role's helper,
        /// so both lists come back as a GetInsuredAndTaxListResponse.
        /// </summary>
        public async Task<GetInsuredAndTaxListResponse> GetTaxListAsync(GetInsuredAndTaxListRequestParams request)
        {
            return new GetInsuredAndTaxListResponse()
            {
                Doctors = await GetDoctorDataByDeductionAsync(request, DeductionType.Tax),
                Assistants = await GetInsuredAndTaxListDetailAsync(request, DeductionType.Tax),
                Secretaries = await GetInsuredAndTaxListAsync(request, DeductionType.Tax),
            };
        }

        #endregion


        #region WorkTime Helper

        /// <summary>
        /// Upserts one doctor's work time per array entry for the given month. The key is DoctorId,
        /// Year and Month, filtered to the current center.
        /// </summary>
        private async Task SaveDoctorsWorkTimesAsync(int year, int month, DoctorWorkTimeDto[] doctorWorkTimes)
        {
            // Covers both a null array and an empty one, so no center lookup or query runs for
            // them.
            if (doctorWorkTimes?.Any() != true)
                return;

            var centerInfo = _centerService.GetCenterId();

            foreach (var item in doctorWorkTimes)
            {
                // WorkedShift is loaded with Include so the update branch can read the stored
                // shift amounts. The lookup queries the database, not entities added earlier in
                // this loop. A DoctorId listed twice for a month with no stored row is therefore
                // added twice. A DoctorId listed twice with a stored row updates that same tracked
                // row, and the later entry wins.
                var doctorSalarySetting = await _context.DoctorSalarySettings.Include(x => x.WorkedShift)
                                                                    .FilterCenter(centerInfo)
                                                                    .FirstOrDefaultAsync(x => x.DoctorId == item.DoctorId
                                                                          && x.Year == year && x.Month == month);

                if (doctorSalarySetting != null)
                {
                    // Totals are overwritten with the request values, not added to them. Sending a
                    // month again replaces its figures.
                    doctorSalarySetting.TotalWorkedDays = item.TotalWorkedDays;
                    doctorSalarySetting.TotalOvertimeWorkedHours = item.TotalOvertimeWorkedHours;
                    doctorSalarySetting.TotalWorkedHours = item.TotalWorkedHours;
                    // The shift counts and hours come from the request, while the five amount
                    // fields are copied from the stored shift, or 0 when it has none. For example,
                    // a stored MorningAmount of 500,000 with a new MorningShiftCount of 12 keeps
                    // 500,000 and records 12. item.WorkedShift is read without a null check, so
                    // each entry must carry one.
                    doctorSalarySetting.WorkedShift = new WorkedShiftModel()
                    {
                        MorningShiftCount = item.WorkedShift.MorningShiftCount,
                        EveningShiftCount = item.WorkedShift.EveningShiftCount,
                        NightShiftCount = item.WorkedShift.NightShiftCount,
                        NightShiftHour = item.WorkedShift.NightShiftHour,
                        HolidayHour = item.WorkedShift.HolidayHour,
                        MorningAmount = doctorSalarySetting.WorkedShift?.MorningAmount ?? 0,
                        EveningAmount = doctorSalarySetting.WorkedShift?.EveningAmount ?? 0,
                        NightAmount = doctorSalarySetting.WorkedShift?.NightAmount ?? 0,
                        NightAmountPerHour = doctorSalarySetting.WorkedShift?.NightAmountPerHour ?? 0,
                        HolidaysAmountPerHour = doctorSalarySetting.WorkedShift?.HolidaysAmountPerHour ?? 0,
                    };
                }
                else
                {
                    // A new row takes the center's OfficeId and ClinicId so later center-filtered
                    // lookups match it. Its shift amount fields are not set here and keep the
                    // model's defaults.
                    _context.DoctorSalarySettings.Add(new DoctorSalarySetting()
                    {
                        OfficeId = centerInfo.OfficeId,
                        ClinicId = centerInfo.ClinicId,
                        DoctorId = item.DoctorId,
                        Year = year,
                        Month = month,
                        TotalWorkedDays = item.TotalWorkedDays,
                        TotalOvertimeWorkedHours = item.TotalOvertimeWorkedHours,
                        TotalWorkedHours = item.TotalWorkedHours,
                        WorkedShift = new WorkedShiftModel()
                        {
                            MorningShiftCount = item.WorkedShift.MorningShiftCount,
                            EveningShiftCount = item.WorkedShift.EveningShiftCount,
                            NightShiftCount = item.WorkedShift.NightShiftCount,
                            NightShiftHour = item.WorkedShift.NightShiftHour,
                            HolidayHour = item.WorkedShift.HolidayHour,
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Same upsert as the doctor version, keyed by AssistantId, Year and Month within the
        /// current center, with the same null-or-empty skip and overwrite rules.
        /// </summary>
        private async Task SaveAssistantsWorkTimesAsync(int year, int month, AssistantWorkTimeDto[] assistantWorkTimes)
        {
            if (assistantWorkTimes?.Any() != true)
                return;

            var centerInfo = _centerService.GetCenterId();

            foreach (var item in assistantWorkTimes)
            {
                // Unlike the doctor lookup, this query has no Include for WorkedShift. The
                // carry-over below reads whatever WorkedShift the loaded entity holds.
                var assistantSalarySetting = await _context.AssistantSalarySetting.FilterCenter(centerInfo)
                                                                    .FirstOrDefaultAsync(x => x.AssistantId == item.AssistantId
                                                                          && x.Year == year && x.Month == month);

                if (assistantSalarySetting != null)
                {
                    assistantSalarySetting.TotalWorkedDays = item.TotalWorkedDays;
                    assistantSalarySetting.TotalOvertimeWorkedHours = item.TotalOvertimeWorkedHours;
                    assistantSalarySetting.TotalWorkedHours = item.TotalWorkedHours;
                    // Same carry-over as the doctor update.
                    assistantSalarySetting.WorkedShift = new WorkedShiftModel()
                    {
                        MorningShiftCount = item.WorkedShift.MorningShiftCount,
                        EveningShiftCount = item.WorkedShift.EveningShiftCount,
                        NightShiftCount = item.WorkedShift.NightShiftCount,
                        NightShiftHour = item.WorkedShift.NightShiftHour,
                        HolidayHour = item.WorkedShift.HolidayHour,
                        MorningAmount = assistantSalarySetting.WorkedShift?.MorningAmount ?? 0,
                        EveningAmount = assistantSalarySetting.WorkedShift?.EveningAmount ?? 0,
                        NightAmount = assistantSalarySetting.WorkedShift?.NightAmount ?? 0,
                        NightAmountPerHour = assistantSalarySetting.WorkedShift?.NightAmountPerHour ?? 0,
                        HolidaysAmountPerHour = assistantSalarySetting.WorkedShift?.HolidaysAmountPerHour ?? 0,
                    };
                }
                else
                {
                    // New assistant rows are stamped with the current center and leave the shift
                    // amount fields unset, as for doctors.
                    _context.AssistantSalarySetting.Add(new AssistantSalarySetting()
                    {
                        OfficeId = centerInfo.OfficeId,
                        ClinicId = centerInfo.ClinicId,
                        AssistantId = item.AssistantId,
                        Year = year,
                        Month = month,
                        TotalWorkedDays = item.TotalWorkedDays,
                        TotalOvertimeWorkedHours = item.TotalOvertimeWorkedHours,
                        TotalWorkedHours = item.TotalWorkedHours,
                        WorkedShift = new WorkedShiftModel()
                        {
                            MorningShiftCount = item.WorkedShift.MorningShiftCount,
                            EveningShiftCount = item.WorkedShift.EveningShiftCount,
                            NightShiftCount = item.WorkedShift.NightShiftCount,
                            NightShiftHour = item.WorkedShift.NightShiftHour,
                            HolidayHour = item.WorkedShift.HolidayHour,
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Same upsert again, keyed by SecretaryId, Year and Month. An entry with a null
        /// WorkedShift fails here just as in the other two helpers.
        /// </summary>
        private async Task SaveSecretariesWorkTimesAsync(int year, int month, SecretaryWorkTimeDto[] secretaryWorkTimes)
        {
            if (secretaryWorkTimes?.Any() != true)
                return;

            var centerInfo = _centerService.GetCenterId();

            foreach (var item in secretaryWorkTimes)
            {
                // A secretary listed twice in one request behaves as with doctors: a stored row is
                // updated twice and the last entry wins, otherwise two rows are added.
                var secretarySalarySetting = await _context.SecretarySalarySettings.FilterCenter(centerInfo)
                                                                    .FirstOrDefaultAsync(x => x.SecretaryId == item.SecretaryId
                                                                          && x.Year == year && x.Month == month);

                if (secretarySalarySetting != null)
                {
                    secretarySalarySetting.TotalWorkedDays = item.TotalWorkedDays;
                    secretarySalarySetting.TotalOvertimeWorkedHours = item.TotalOvertimeWorkedHours;
                    secretarySalarySetting.TotalWorkedHours = item.TotalWorkedHours;
                    // Same carry-over as the doctor update.
                    secretarySalarySetting.WorkedShift = new WorkedShiftModel()
                    {
                        MorningShiftCount = item.WorkedShift.MorningShiftCount,
                        EveningShiftCount = item.WorkedShift.EveningShiftCount,
                        NightShiftCount = item.WorkedShift.NightShiftCount,
                        NightShiftHour = item.WorkedShift.NightShiftHour,
                        HolidayHour = item.WorkedShift.HolidayHour,
                        MorningAmount = secretarySalarySetting.WorkedShift?.MorningAmount ?? 0,
                        EveningAmount = secretarySalarySetting.WorkedShift?.EveningAmount ?? 0,
                        NightAmount = secretarySalarySetting.WorkedShift?.NightAmount ?? 0,
                        NightAmountPerHour = secretarySalarySetting.WorkedShift?.NightAmountPerHour ?? 0,
                        HolidaysAmountPerHour = secretarySalarySetting.WorkedShift?.HolidaysAmountPerHour ?? 0,
                    };
                }
                else
                {
                    // New secretary rows get the center ids and the request's counts. Their
                    // amounts are left at the model defaults.
                    _context.SecretarySalarySettings.Add(new SecretarySalarySetting()
                    {
                        OfficeId = centerInfo.OfficeId,
                        ClinicId = centerInfo.ClinicId,
                        SecretaryId = item.SecretaryId,
                        Year = year,
                        Month = month,
                        TotalWorkedDays = item.TotalWorkedDays,
                        TotalOvertimeWorkedHours = item.TotalOvertimeWorkedHours,
                        TotalWorkedHours = item.TotalWorkedHours,
                        WorkedShift = new WorkedShiftModel()
                        {
                            MorningShiftCount = item.WorkedShift.MorningShiftCount,
                            EveningShiftCount = item.WorkedShift.EveningShiftCount,
                            NightShiftCount = item.WorkedShift.NightShiftCount,
                            NightShiftHour = item.WorkedShift.NightShiftHour,
                            HolidayHour = item.WorkedShift.HolidayHour,
                        }
                    });
                }
            }
        }

        #endregion


        #region InsuredConsulting Helper

        /// <summary>
        /// Returns the doctor's tax and insurance deductions for a month as whole money values. For
        /// example, flagged items summing to 12,000,000 with taxPercentage 10 and
        /// insurancePercentage 7 give (1,200,000, 840,000).
        /// </summary>
        private async Task<(long deduceTax, long deduceInsurance)> CalcDoctorTIAsync(int doctorId, int year, int month, decimal taxPercentage, decimal insurancePercentage)
        {
            var receipt = await _doctorSalaryService.GetSalaryReceiptAsync(doctorId, year, month);
            // Only items flagged IsBenefit or IsMonthlyWork form the base. An item with both flags
            // is counted once, since Where tests each item once.
            var publicAmount = receipt.Items.Where(x => x.IsBenefit || x.IsMonthlyWork).Sum(x => x.Amount);

            // A zero or negative base returns (0, 0), so a negative deduction is never produced.
            if (publicAmount <= 0)
                return (0, 0);

            // The percentage is applied on a 0–100 scale and divided by 100 before ToRoundMoney
            // turns the decimal into a long. A percentage of 0 therefore yields 0.
            var deduceTax = ((publicAmount * taxPercentage) / 100).ToRoundMoney();
            var deduceInsurance = ((publicAmount * insurancePercentage) / 100).ToRoundMoney();

            return (deduceTax, deduceInsurance);
        }

        /// <summary>
        /// Same calculation as CalcDoctorTIAsync, using the assistant's receipt. For example, a
        /// base of 8,000,000 at 10 and 7 percent gives (800,000, 560,000).
        /// </summary>
        private async Task<(long deduceTax, long deduceInsurance)> CalcAssistantTIAsync(int assistantId, int year, int month, decimal taxPercentage, decimal insurancePercentage)
        {
            var receipt = await _assistantSalaryService.GetSalaryReceiptAsync(assistantId, year, month);
            var publicAmount = receipt.Items.Where(x => x.IsBenefit || x.IsMonthlyWork).Sum(x => x.Amount);

            if (publicAmount <= 0)
                return (0, 0);

            var deduceTax = ((publicAmount * taxPercentage) / 100).ToRoundMoney();
            var deduceInsurance = ((publicAmount * insurancePercentage) / 100).ToRoundMoney();

            return (deduceTax, deduceInsurance);
        }

        #endregion

    }
}
