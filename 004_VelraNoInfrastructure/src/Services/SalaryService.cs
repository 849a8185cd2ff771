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

        private readonly ApplicationDbContext _context;
        private readonly ICenterService _centerService;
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
        /// Upserts a month's work times for doctors, then assistants, then secretaries, and commits
        /// all of them with a single SaveChangesAsync at the end. Either the whole batch is stored
        /// or none of it is. The helpers only stage changes and must not save on their own.
        /// </summary>
        public async Task RegisterWorkTimesAsync(RegisterWorkTimeRequest request)
        {
            await SaveDoctorsWorkTimesAsync(request.Year, request.Month, request.DoctorWorkTimes);
            await SaveAssistantsWorkTimesAsync(request.Year, request.Month, request.AssistantWorkTimes);
            await SaveSecretariesWorkTimesAsync(request.Year, request.Month, request.SecretaryWorkTimes);

            // Nothing the three helpers add or change is written until this call.
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Returns the work times for one year and month, grouped by role. The three queries are
        /// awaited one after another because they share one DbContext, which does not allow
        /// concurrent operations.
        /// </summary>
        public async Task<GetWorkTimesResponse> GetWorkTimesAsync(GetWorkTimeRequestParams request)
        {
            return new GetWorkTimesResponse()
            {
                Doctors = await GetDoctorsWorkTimesAsync(request),
                Assistants = await GetAssistantsWorkTimesAsync(request),
                Secretaries = await GetSecretariesWorkTimesAsync(request),
            };
        }

        #endregion

        #region Common

        /// <summary>
        /// Returns every monthly salary item as an id and title pair. There is no center filter
        /// here, so the list is the same for all centers.
        /// </summary>
        public async Task<IEnumerable<SelectListItemDto>> GetMonthlySalaryItemsAsync()
        {
            return await _context.MonthlySalaryItems.Select(x => new SelectListItemDto() { Id = x.Id, Title = x.Title }).ToListAsync();
        }

        /// <summary>
        /// Builds the insurance list per role for the given month. The helpers take the deduction
        /// type, but the rows they return always carry both the insurance and the tax amounts.
        /// </summary>
        public async Task<GetInsuredAndTaxListResponse> GetInsuredListAsync(GetInsuredAndTaxListRequestParams request)
        {
            return new GetInsuredAndTaxListResponse()
            {
                Doctors = await GetDoctorsDeductionListAsync(request, DeductionType.Insurance),
                Assistants = await GetAssistantsDeductionListAsync(request, DeductionType.Insurance),
                Secretaries = await GetSecretariesDeductionListAsync(request, DeductionType.Insurance),
            };
        }

        /// <summary>
        /// Builds the tax list. It produces the same rows as the insurance list, with only the
        /// DeductionType argument differing.
        /// </summary>
        public async Task<GetInsuredAndTaxListResponse> GetTaxListAsync(GetInsuredAndTaxListRequestParams request)
        {
            return new GetInsuredAndTaxListResponse()
            {
                Doctors = await GetDoctorsDeductionListAsync(request, DeductionType.Tax),
                Assistants = await GetAssistantsDeductionListAsync(request, DeductionType.Tax),
                Secretaries = await GetSecretariesDeductionListAsync(request, DeductionType.Tax),
            };
        }

        #endregion


        #region WorkTime Helper

        private async Task SaveDoctorsWorkTimesAsync(int year, int month, DoctorWorkTimeDto[] doctorWorkTimes)
        {
            // A null or empty array is a no-op, so a request may leave out any of the three staff
            // groups.
            if (doctorWorkTimes?.Any() != true)
                return;

            // The center is resolved once for the whole batch. Both the lookup filter and the
            // OfficeId and ClinicId of new rows come from it, which keeps reads and inserts in the
            // same center.
            var centerInfo = _centerService.GetCenterId();

            foreach (var item in doctorWorkTimes)
            {
                // Looks up the row by doctor, year and month inside the current center, so a
                // doctor with rows in several centers only ever touches this center's row.
                // WorkedShift is included so that its amounts can be read back below.
                var doctorSalarySetting = await _context.DoctorSalarySettings.Include(x => x.WorkedShift)
                                                                    .FilterCenter(centerInfo)
                                                                    .FirstOrDefaultAsync(x => x.DoctorId == item.DoctorId
                                                                          && x.Year == year && x.Month == month);

                // Upsert: an existing row for this month is updated in place. Otherwise a new one
                // is added, so re-sending the same month never duplicates rows, as long as each
                // doctor appears only once in the array.
                if (doctorSalarySetting != null)
                {
                    doctorSalarySetting.TotalWorkedDays = item.TotalWorkedDays;
                    doctorSalarySetting.TotalOvertimeWorkedHours = item.TotalOvertimeWorkedHours;
                    doctorSalarySetting.TotalWorkedHours = item.TotalWorkedHours;
                    // On update the submitted shift counts and hours replace the stored ones, but
                    // the per-shift amounts are carried over from the existing WorkedShift, so
                    // amounts set elsewhere survive a work-time re-entry. When no WorkedShift was
                    // stored yet, each amount falls back to 0.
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
                    // A new row for this doctor, center and month gets only counts and hours. Its
                    // shift amounts stay at their defaults until they are set elsewhere.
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

        private async Task SaveAssistantsWorkTimesAsync(int year, int month, AssistantWorkTimeDto[] assistantWorkTimes)
        {
            if (assistantWorkTimes?.Any() != true)
                return;

            var centerInfo = _centerService.GetCenterId();

            foreach (var item in assistantWorkTimes)
            {
                var assistantSalarySetting = await _context.AssistantSalarySetting.FilterCenter(centerInfo)
                                                                    .FirstOrDefaultAsync(x => x.AssistantId == item.AssistantId
                                                                          && x.Year == year && x.Month == month);

                if (assistantSalarySetting != null)
                {
                    assistantSalarySetting.TotalWorkedDays = item.TotalWorkedDays;
                    assistantSalarySetting.TotalOvertimeWorkedHours = item.TotalOvertimeWorkedHours;
                    assistantSalarySetting.TotalWorkedHours = item.TotalWorkedHours;
                    // Same carry-over as the doctor update, except HolidaysAmountPerHour is not
                    // copied here, so the replacement WorkedShift leaves it at its default value.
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
                    };
                }
                else
                {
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

        private async Task SaveSecretariesWorkTimesAsync(int year, int month, SecretaryWorkTimeDto[] secretaryWorkTimes)
        {
            if (secretaryWorkTimes?.Any() != true)
                return;

            var centerInfo = _centerService.GetCenterId();

            foreach (var item in secretaryWorkTimes)
            {
                var secretarySalarySetting = await _context.SecretarySalarySettings.FilterCenter(centerInfo)
                                                                    .FirstOrDefaultAsync(x => x.SecretaryId == item.SecretaryId
                                                                          && x.Year == year && x.Month == month);

                if (secretarySalarySetting != null)
                {
                    secretarySalarySetting.TotalWorkedDays = item.TotalWorkedDays;
                    secretarySalarySetting.TotalOvertimeWorkedHours = item.TotalOvertimeWorkedHours;
                    secretarySalarySetting.TotalWorkedHours = item.TotalWorkedHours;
                    // Same carry-over as the doctor update, except HolidaysAmountPerHour is not
                    // copied here, so the replacement WorkedShift leaves it at its default value.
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
                    };
                }
                else
                {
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

        private async Task<List<GetDoctorWorkTimeResponse>> GetDoctorsWorkTimesAsync(GetWorkTimeRequestParams request)
        {
            // Lists this month's doctors via FilterCenter(year, month) and projects their standing
            // work-time values, server-side, into the response.
            var doctors = await _context.Doctors.FilterCenter(request.Year, request.Month)
                                                .Select(x => new GetDoctorWorkTimeResponse()
                                                {
                                                    Id = x.Id,
                                                    FullName = x.User.Person.FirstName + " " + x.User.Person.LastName,
                                                    DoctorWorkedType = new Application.DTOs.Responses.Doctor.DoctorWorkedTypeDto()
                                                    {
                                                        IsMembershipType = x.DoctorWorkedType.IsMembershipType,
                                                        IsCompletedServices = x.DoctorWorkedType.IsCompletedServices,
                                                        IsShift = x.DoctorWorkedType.IsShift,
                                                    },
                                                    WorkTimeSetting = new Application.DTOs.Responses.Doctor.WorkTimeSettingDto()
                                                    {
                                                        StandardWorkDays = x.DoctorSalarySetting.StandardWorkDays,
                                                        StandardWorkHours = x.DoctorSalarySetting.StandardWorkHours,
                                                    },
                                                    WorkTime = new GetDoctorWorkTimeResponse.WorkTimeDto()
                                                    {
                                                        TotalWorkedDays = x.DoctorSalarySetting.TotalWorkedDays,
                                                        TotalWorkedHours = x.DoctorSalarySetting.TotalWorkedHours,
                                                        TotalOvertimeWorkedHours = x.DoctorSalarySetting.TotalOvertimeWorkedHours,
                                                        WorkedShift = new GetDoctorWorkTimeResponse.WorkedShiftModel()
                                                        {
                                                            MorningShiftCount = x.DoctorSalarySetting.WorkedShift.MorningShiftCount,
                                                            EveningShiftCount = x.DoctorSalarySetting.WorkedShift.EveningShiftCount,
                                                            NightShiftCount = x.DoctorSalarySetting.WorkedShift.NightShiftCount,
                                                            NightShiftHour = x.DoctorSalarySetting.WorkedShift.NightShiftHour,
                                                            HolidayHour = x.DoctorSalarySetting.WorkedShift.HolidayHour,
                                                            NightAmountPerHour = x.DoctorSalarySetting.WorkedShift.NightAmountPerHour,
                                                            HolidaysAmountPerHour = x.DoctorSalarySetting.WorkedShift.HolidaysAmountPerHour,
                                                        }
                                                    }
                                                }).ToListAsync();

            // StandardWorkDays and StandardWorkHours on the top-level response are filled from the
            // salary service for the requested year and month. They are separate from the
            // WorkTimeSetting values projected above.
            if (doctors.Any())
            {
                var doctorIds = doctors.Select(x => x.Id).ToList();

                // All settings are fetched in one call for the whole id list, then matched in
                // memory, rather than one query per doctor.
                var doctorSalarySettings = await _doctorSalaryService.GetDoctorsSalarySettintAsync(doctorIds, request.Year, request.Month);
                foreach (var doctor in doctors)
                {
                    var doctorSalarySetting = doctorSalarySettings.FirstOrDefault(x => x.DoctorId == doctor.Id);
                    // A doctor without a matching setting keeps the default StandardWorkDays and
                    // StandardWorkHours on the response.
                    if (doctorSalarySetting != null)
                    {
                        doctor.StandardWorkDays = doctorSalarySetting.StandardWorkDays;
                        doctor.StandardWorkHours = doctorSalarySetting.StandardWorkHours;
                    }
                }
            }

            // ToListAsync returns a list, so this yields the list itself, which is empty when no
            // doctor matched.
            return doctors ?? [];
        }

        private async Task<List<GetAssistantWorkTimeResponse>> GetAssistantsWorkTimesAsync(GetWorkTimeRequestParams request)
        {
            // Same projection as for doctors, without the worked-type flags or
            // HolidaysAmountPerHour.
            var assistants = await _context.Assistants.FilterCenter(request.Year, request.Month)
                                                   .Select(x => new GetAssistantWorkTimeResponse()
                                                   {
                                                       Id = x.Id,
                                                       FullName = x.User.Person.FirstName + " " + x.User.Person.LastName,
                                                       WorkTimeSetting = new Application.DTOs.Responses.Doctor.WorkTimeSettingDto()
                                                       {
                                                           StandardWorkDays = x.AssistantSalarySetting.StandardWorkDays,
                                                           StandardWorkHours = x.AssistantSalarySetting.StandardWorkHours,
                                                       },
                                                       WorkTime = new GetAssistantWorkTimeResponse.WorkTimeDto()
                                                       {
                                                           TotalWorkedDays = x.AssistantSalarySetting.TotalWorkedDays,
                                                           TotalWorkedHours = x.AssistantSalarySetting.TotalWorkedHours,
                                                           TotalOvertimeWorkedHours = x.AssistantSalarySetting.TotalOvertimeWorkedHours,
                                                           WorkedShift = new GetAssistantWorkTimeResponse.WorkedShiftModel()
                                                           {
                                                               MorningShiftCount = x.AssistantSalarySetting.WorkedShift.MorningShiftCount,
                                                               EveningShiftCount = x.AssistantSalarySetting.WorkedShift.EveningShiftCount,
                                                               NightShiftCount = x.AssistantSalarySetting.WorkedShift.NightShiftCount,
                                                               NightShiftHour = x.AssistantSalarySetting.WorkedShift.NightShiftHour,
                                                               HolidayHour = x.AssistantSalarySetting.WorkedShift.HolidayHour,
                                                               NightAmountPerHour = x.AssistantSalarySetting.WorkedShift.NightAmountPerHour,
                                                           }
                                                       }
                                                   }).ToListAsync();

            // Overlays the month's standard days and hours from the assistant salary service, as
            // for doctors.
            if (assistants.Any())
            {
                var assistantIds = assistants.Select(x => x.Id).ToList();

                var assistantSalarySettings = await _assistantSalaryService.GetAssistantsSalarySettintAsync(assistantIds, request.Year, request.Month);
                foreach (var assistant in assistants)
                {
                    var assistantSalarySetting = assistantSalarySettings.FirstOrDefault(x => x.AssistantId == assistant.Id);
                    if (assistantSalarySetting != null)
                    {
                        assistant.StandardWorkDays = assistantSalarySetting.StandardWorkDays;
                        assistant.StandardWorkHours = assistantSalarySetting.StandardWorkHours;
                    }
                }
            }

            return assistants ?? [];
        }

        private async Task<List<GetSecretaryWorkTimeResponse>> GetSecretariesWorkTimesAsync(GetWorkTimeRequestParams request)
        {
            // Same projection as for assistants, read from the secretary salary setting.
            var secretaries = await _context.Secretaries.FilterCenter(request.Year, request.Month)
                                                   .Select(x => new GetSecretaryWorkTimeResponse()
                                                   {
                                                       Id = x.Id,
                                                       FullName = x.User.Person.FirstName + " " + x.User.Person.LastName,
                                                       WorkTimeSetting = new Application.DTOs.Responses.Doctor.WorkTimeSettingDto()
                                                       {
                                                           StandardWorkDays = x.SecretarySalarySetting.StandardWorkDays,
                                                           StandardWorkHours = x.SecretarySalarySetting.StandardWorkHours,
                                                       },
                                                       WorkTime = new GetSecretaryWorkTimeResponse.WorkTimeDto()
                                                       {
                                                           TotalWorkedDays = x.SecretarySalarySetting.TotalWorkedDays,
                                                           TotalWorkedHours = x.SecretarySalarySetting.TotalWorkedHours,
                                                           TotalOvertimeWorkedHours = x.SecretarySalarySetting.TotalOvertimeWorkedHours,
                                                           WorkedShift = new GetSecretaryWorkTimeResponse.WorkedShiftModel()
                                                           {
                                                               MorningShiftCount = x.SecretarySalarySetting.WorkedShift.MorningShiftCount,
                                                               EveningShiftCount = x.SecretarySalarySetting.WorkedShift.EveningShiftCount,
                                                               NightShiftCount = x.SecretarySalarySetting.WorkedShift.NightShiftCount,
                                                               NightShiftHour = x.SecretarySalarySetting.WorkedShift.NightShiftHour,
                                                               HolidayHour = x.SecretarySalarySetting.WorkedShift.HolidayHour,
                                                               NightAmountPerHour = x.SecretarySalarySetting.WorkedShift.NightAmountPerHour,
                                                           }
                                                       }
                                                   }).ToListAsync();

            // Overlays the month's standard days and hours from the secretary salary service, as
            // for doctors.
            if (secretaries.Any())
            {
                var secretaryIds = secretaries.Select(x => x.Id).ToList();

                var secretarySalarySettings = await _secretarySalaryService.GetSecretariesSalarySettintAsync(secretaryIds, request.Year, request.Month);
                // The loop variable is named assistant but iterates secretaries.
                foreach (var assistant in secretaries)
                {
                    var secretarySalarySetting = secretarySalarySettings.FirstOrDefault(x => x.SecretaryId == assistant.Id);
                    if (secretarySalarySetting != null)
                    {
                        assistant.StandardWorkDays = secretarySalarySetting.StandardWorkDays;
                        assistant.StandardWorkHours = secretarySalarySetting.StandardWorkHours;
                    }
                }
            }

            return secretaries ?? [];
        }

        #endregion


        #region InsuredConsulting Helper

        private async Task<List<GetInsuredAndTaxListDetailResponse>> GetDoctorsDeductionListAsync(GetInsuredAndTaxListRequestParams request, DeductionType deductionType)
        {
            // Both calls start before either is awaited, so they run concurrently. This works only
            // as long as the salary service does not share one DbContext instance across the two
            // calls.
            var doctorsListTask = _doctorSalaryService.GetDoctorsListAsync(request.Year, request.Month);
            var doctorsReceiptListTask = _doctorSalaryService.GetDoctorsReceiptListAsync(request.Year, request.Month);

            await Task.WhenAll(doctorsListTask, doctorsReceiptListTask);

            // Awaiting a task that has already finished just returns its result. Task.WhenAll
            // above has already surfaced any failure.
            var doctors = await doctorsListTask;
            var doctorsReceipt = await doctorsReceiptListTask;

            var detailResponses = new List<GetInsuredAndTaxListDetailResponse>();
            foreach (var doctor in doctors)
            {
                // Each staff member is listed even without a receipt for the month. In that case
                // both deductions are reported as 0. If several receipts match, only the first is
                // used.
                var receipt = doctorsReceipt.FirstOrDefault(x => x.DoctorId == doctor.Id);

                detailResponses.Add(new GetInsuredAndTaxListDetailResponse()
                {
                    Id = doctor.Id,
                    FullName = doctor.FirstName + " " + doctor.LastName,
                    NationalCode = doctor.NationalCode,
                    Credit1 = doctor.Credit1,
                    Credit2 = doctor.Credit2,
                    DeduceInsurance = receipt?.PublicDeduceInsurance ?? 0,
                    DeduceTax = receipt?.PublicDeduceTax ?? 0,
                });
            }

            return detailResponses;
        }

        private async Task<List<GetInsuredAndTaxListDetailResponse>> GetAssistantsDeductionListAsync(GetInsuredAndTaxListRequestParams request, DeductionType deductionType)
        {
            // Starts the list load and the receipt load together. The same concurrency caveat as
            // for doctors applies.
            var assistantsListTask = _assistantSalaryService.GetAssistantsListAsync(request.Year, request.Month);
            var assistantsReceiptListTask = _assistantSalaryService.GetAssistantsReceiptListAsync(request.Year, request.Month);

            await Task.WhenAll(assistantsListTask, assistantsReceiptListTask);

            var assistants = await assistantsListTask;
            var assistantsReceipt = await assistantsReceiptListTask;


            var detailResponses = new List<GetInsuredAndTaxListDetailResponse>();
            foreach (var assistant in assistants)
            {
                // Assistants without a receipt are still listed, with zero deductions.
                var receipt = assistantsReceipt.FirstOrDefault(x => x.AssistantId == assistant.Id);

                detailResponses.Add(new GetInsuredAndTaxListDetailResponse()
                {
                    Id = assistant.Id,
                    FullName = assistant.FirstName + " " + assistant.LastName,
                    NationalCode = assistant.NationalCode,
                    Credit1 = assistant.Credit1,
                    Credit2 = assistant.Credit2,
                    DeduceInsurance = receipt?.PublicDeduceInsurance ?? 0,
                    DeduceTax = receipt?.PublicDeduceTax ?? 0,

                });
            }

            return detailResponses;
        }

        private async Task<List<GetInsuredAndTaxListDetailResponse>> GetSecretariesDeductionListAsync(GetInsuredAndTaxListRequestParams request, DeductionType deductionType)
        {
            // Starts the list load and the receipt load together. The same concurrency caveat as
            // for doctors applies.
            var secretariesListTask = _secretarySalaryService.GetSecretariesListAsync(request.Year, request.Month);
            var secretariesReceiptListTask = _secretarySalaryService.GetSecretariesReceiptListAsync(request.Year, request.Month);

            await Task.WhenAll(secretariesListTask, secretariesReceiptListTask);

            var secretaries = await secretariesListTask;
            var secretariesReceipt = await secretariesReceiptListTask;


            var detailResponses = new List<GetInsuredAndTaxListDetailResponse>();
            foreach (var secretary in secretaries)
            {
                // Secretaries without a receipt are still listed, with zero deductions.
                var receipt = secretariesReceipt.FirstOrDefault(x => x.SecretaryId == secretary.Id);

                detailResponses.Add(new GetInsuredAndTaxListDetailResponse()
                {
                    Id = secretary.Id,
                    FullName = secretary.FirstName + " " + secretary.LastName,
                    NationalCode = secretary.NationalCode,
                    Credit1 = secretary.Credit1,
                    Credit2 = secretary.Credit2,
                    DeduceInsurance = receipt?.PublicDeduceInsurance ?? 0,
                    DeduceTax = receipt?.PublicDeduceTax ?? 0,

                });
            }

            return detailResponses;
        }

        /// <summary>
        /// Computes tax and insurance from the taxable base, which is the sum of receipt items
        /// flagged as benefit or monthly work. Percentages are whole-number percents. For example,
        /// a base of 10,000,000 at 10 percent tax and 7 percent insurance gives 1,000,000 and
        /// 700,000 before ToRoundMoney.
        /// </summary>
        private async Task<(long deduceTax, long deduceInsurance)> CalcDoctorTIAsync(int doctorId, int year, int month, decimal taxPercentage, decimal insurancePercentage)
        {
            var receipt = await _doctorSalaryService.GetSalaryReceiptAsync(doctorId, year, month);
            // Items that are neither benefits nor monthly work are left out of the base. The
            // receipt returned must not be null, since Items is read directly.
            var publicAmount = receipt.Items.Where(x => x.IsBenefit || x.IsMonthlyWork).Sum(x => x.Amount);

            // A zero or negative base returns (0, 0), so a net-negative receipt never produces
            // negative deductions.
            if (publicAmount <= 0)
                return (0, 0);

            // Multiplying before dividing keeps decimal precision. ToRoundMoney then turns the
            // result into a whole long amount.
            var deduceTax = ((publicAmount * taxPercentage) / 100).ToRoundMoney();
            var deduceInsurance = ((publicAmount * insurancePercentage) / 100).ToRoundMoney();

            return (deduceTax, deduceInsurance);
        }

        /// <summary>
        /// Same calculation as for doctors, using the assistant's salary receipt for the month.
        /// </summary>
        private async Task<(long deduceTax, long deduceInsurance)> CalcAssistantTIAsync(int assistantId, int year, int month, decimal taxPercentage, decimal insurancePercentage)
        {
            var receipt = await _assistantSalaryService.GetSalaryReceiptAsync(assistantId, year, month);
            // Only benefit and monthly-work items form the taxable base. The receipt must not be
            // null.
            var publicAmount = receipt.Items.Where(x => x.IsBenefit || x.IsMonthlyWork).Sum(x => x.Amount);

            // A zero or negative base yields no deductions.
            if (publicAmount <= 0)
                return (0, 0);

            var deduceTax = ((publicAmount * taxPercentage) / 100).ToRoundMoney();
            var deduceInsurance = ((publicAmount * insurancePercentage) / 100).ToRoundMoney();

            return (deduceTax, deduceInsurance);
        }

        #endregion

    }
}
