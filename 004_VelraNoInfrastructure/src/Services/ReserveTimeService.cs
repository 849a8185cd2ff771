using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using AutoMapper;
using DNTPersianUtils.Core;
using LicenseManager.Services.Services;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests;
using VelraNo.Application.DTOs.Requests.CenterSetting;
using VelraNo.Application.DTOs.Requests.CustomId;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Requests.Sms;
using VelraNo.Application.DTOs.Responses.DoctorQueue;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using VelraNo.Shared.Constants;

namespace VelraNo.Infrastructure.Services
{
    /// <summary>
    /// تایم نوبت ها این سرویس برای  بررسی این و ذخیره  می باشد
    /// </summary>
    public partial class ReserveTimeService : IReserveTimeService, IScopedDependency
    {
        private readonly ApplicationDbContext _context;
        private readonly IAlbenorLogService _log;
        private readonly ISmsService _smsService;
        private readonly IMapper _mapper;
        private readonly ICenterSettingService _centerSettingService;
        private readonly ICenterService _centerService;
        private readonly IUserService _userService;
        private readonly ICustomIdService _customIdService;
        private readonly IHostService _hostService;

        public ReserveTimeService(ApplicationDbContext context, IAlbenorLogService log, ISmsService smsService, IMapper mapper,
            ICenterSettingService centerSettingService, ICenterService centerService, IUserService userService, ICustomIdService customIdService,
            IHostService hostService)
        {
            _context = context;
            _log = log;
            _smsService = smsService;
            _mapper = mapper;
            _centerSettingService = centerSettingService;
            _centerService = centerService;
            _userService = userService;
            _customIdService = customIdService;
            _hostService = hostService;
        }

        #region new version

        #endregion

        #region عدم استفاده

        public Task<List<CreateDoctorQueueResponse>> GetDoctorReserveTimeAsync(GetDoctorReserveTimeParams getDoctorReserveTimeParams)
        {
            throw new BadRequestException("این سرویس از دسترس خارج شده است");
        }

        public async Task<List<int>> ReserveTimeV2Async(ReserveTimeDto reserveTimeDto, BaseCenterDto centerInfo = null, bool createdByIxlaLix = false)
        {
            var lstReserve = new List<DoctorReserveTime>();

            if(centerInfo == null) centerInfo = _centerService.GetCenterId();

            // Available slots are rebuilt with the same centre so validation checks the requested
            // times against current availability before anything is saved.
            var doctorTimes = await GetDoctorReserveTimeV2Async(new GetDoctorReserveTimeParamsV2()
            {
                DepartmentId = reserveTimeDto.DepartmentId,
                DoctorId = reserveTimeDto.DoctorId,
                CenterDoctorShiftRangeId = reserveTimeDto.CenterDoctorShiftRangeId,
                InputDate = reserveTimeDto.RequestDate
            }, centerInfo);

            var centerSetting = await GetCenterSettingAsync(centerInfo);

            var centerName = centerSetting.GetCenterName();
            var patient = await _context.Patients.Include(x => x.User).AsNoTracking().FirstOrDefaultAsync(x => x.Id == reserveTimeDto.PatientId);

            //گرفتن اسم پزشک جهت ثبت در لاگ
            var doctorFullName = await _context.Doctors.Where(x => x.Id == reserveTimeDto.DoctorId).Select(x => x.User.FirstName + " " + x.User.LastName)
               .FirstOrDefaultAsync();

            // A guest mobile number marks the request as internal, and a patient id may not be
            // sent with it.
            if (string.IsNullOrEmpty(reserveTimeDto.GuestMobile) == false)
            {
                reserveTimeDto.InternalRequest = true;
                if (reserveTimeDto.PatientId != null)
                {
                    throw new BadRequestException("ارسال کد بیمار در زمان ثبت  نوبت مهمان مجاز نمی باشد");
                }
            }

            // With no patient id, all four guest fields are required.
            if (reserveTimeDto.PatientId == null)
            {
                if (string.IsNullOrEmpty(reserveTimeDto.GuestFirstName) ||
                    string.IsNullOrEmpty(reserveTimeDto.GuestLastName) ||
                    string.IsNullOrEmpty(reserveTimeDto.GuestMobile) ||
                    string.IsNullOrEmpty(reserveTimeDto.GuestNationalCode))
                {
                    throw new BadRequestException("لطفا تمامی اطلاعات بیمار مهمان را بصورت کامل وارد کنید");
                }
            }


            await ValidateAddReserveTimeAsync(reserveTimeDto,
                doctorTimes.Days.SelectMany(x => x.ReserveTimes).ToList(), true, centerInfo);

            // A GroupId is created only for multi-slot bookings. A new value is generated until no
            // existing reservation uses it.
            Guid? groupId = null;
            ////اگر در خواست برای نوبت بیش از یک بازهه باشد
            if (reserveTimeDto.RequestTimes.Length > 1)
            {
                groupId = Guid.NewGuid();
                while (await _context.DoctorReserveTimes.AnyAsync(x => x.GroupId == groupId))
                {
                    groupId = Guid.NewGuid();
                }
            }

            var visitTime = await GetDoctorVisitTime(reserveTimeDto.DoctorId);

            #region sms

            /*ارسال پیامک نوبت دهی در صورت فعال بودن*/

            int? queueSmsId = null;
            // The reminder is scheduled from the first requested time only. The hours-before
            // setting must be set here, because .Value throws on null.
            if (centerSetting.SendQueueReminderSms == true)
            {
                if (string.IsNullOrEmpty(patient?.SmsPhone) == false)
                {
                    var time = reserveTimeDto.RequestTimes[0];
                    var hours = centerSetting.SendReserveTimeReminderSmsHowManyHoursBefore.Value;
                    DateTime queueDateTime = new DateTime(reserveTimeDto.RequestDate.Year, reserveTimeDto.RequestDate.Month, reserveTimeDto.RequestDate.Day, time.Hours, time.Minutes, 0);
                    DateTime sendDateTime = queueDateTime.AddHours(-hours);
                    var reminderText = SmsBuilder.BuildQueueSmsReminder(new SmsBuilder.BuildQueueSmsReminderParams(
                        patient.GetFullNameWithGenderPrefix(),
                        centerName,
                        queueDateTime.ToJalaliDate(),
                        queueDateTime.To24Time(),
                        hours <= 8));
                    try
                    {
                        var smsRes = await _smsService.SendSimpleAsync(new SimpleSmsDto()
                        {
                            ClinicId = centerSetting.ClinicId,
                            OfficeId = centerSetting.OfficeId,
                            SendDate = sendDateTime,
                            Mobiles = new string[] { patient?.SmsPhone },
                            Text = reminderText
                        }, true);

                        queueSmsId = smsRes.Item2;
                    }
                    catch
                    {
                        //ignored
                    }
                }
            }

            #endregion

            int creatorId;
            // When the booking is made through IxlaLix, the patient's user id is recorded as the
            // creator instead of the signed-in user.
            if (createdByIxlaLix == true)
            {
                creatorId = await _context.Patients.Where(x => x.Id == reserveTimeDto.PatientId)
                    .Select(x => x.UserId)
                    .FirstOrDefaultAsync();
            }
            else
            {
                creatorId = _userService.CurrentUserId();
            }

            foreach (var item in reserveTimeDto.RequestTimes)
            {
                var model = new DoctorReserveTime()
                {
                    ClinicId = centerInfo.ClinicId,
                    OfficeId = centerInfo.OfficeId,
                    DoctorId = reserveTimeDto.DoctorId,
                    PatientId = reserveTimeDto.PatientId,
                    GroupId = groupId,
                    Date = reserveTimeDto.RequestDate,
                    Time = item,
                    AmountOfTime = visitTime,
                    Comment = reserveTimeDto.Comment,
                    CenterDoctorShiftRangeId = reserveTimeDto.CenterDoctorShiftRangeId,
                    GuestFirstName = reserveTimeDto.GuestFirstName,
                    GuestLastName = reserveTimeDto.GuestLastName,
                    GuestNationalCode = reserveTimeDto.GuestNationalCode,
                    GuestMobile = reserveTimeDto.GuestMobile,
                    TreatmentPeriodId = reserveTimeDto.TreatmentPeriodId,
                    ReminderSmsId = queueSmsId,
                    DepartmentId = reserveTimeDto.DepartmentId,
                    CreatorId = creatorId,
                    CreatedByIxlaLix = createdByIxlaLix,
                    UniqueId = await GetUniqueIdAsync()
                };

                if (createdByIxlaLix == true)
                {
                    var patientUserId = await _context.Patients.Where(x => x.Id == reserveTimeDto.PatientId)
                        .Select(x => x.UserId)
                        .FirstOrDefaultAsync();
                    model.CreatorId = patientUserId;
                }
                await _context.DoctorReserveTimes.AddAsync(model);
                lstReserve.Add(model);
            }

            // Only IxlaLix bookings add the patient to this centre when they are not linked yet,
            // and give them a custom id.
            if (createdByIxlaLix == true && !await _context.CenterPatients.FilterCenter(centerInfo).AnyAsync(x =>
                    x.PatientId == reserveTimeDto.PatientId))
            {
                var centerPatient = new CenterPatient()
                {
                    PatientId = reserveTimeDto.PatientId.Value,
                };
                centerPatient.SetCenter(centerInfo);
                _context.CenterPatients.Add(centerPatient);
                await _customIdService.AddNewPatientCustomIdAsync(new GetCustomIdObj(reserveTimeDto.PatientId.Value) { CenterInfo = centerInfo }, null);
            }

            var error = 0;
            try
            {
                // A save failure is swallowed, but the scheduled reminder is then cancelled. The
                // log and confirmation text below still run.
                await _context.SaveChangesAsync();
            }
            catch
            {
                error = 1;
            }

            if (error == 1 && queueSmsId != null)
            {
                try
                {
                    await _smsService.DeleteScheduledSmsAsync(queueSmsId.Value);
                }
                catch
                {
                    //ignored
                }
            }

            await _log.AddLogsAsync(new AddLogDto()
            {
                ObjectCreationDate = reserveTimeDto.RequestDate,
                ClinicId = centerInfo.ClinicId,
                OfficeId = centerInfo.OfficeId,
                LogType = PrilalorLogType.ReserveTime,
                PatientId = reserveTimeDto.PatientId,
                DoctorId = reserveTimeDto.DoctorId,
                Description =
                $" پزشک {doctorFullName} " + $"\r\n, نوبت : {patient?.User?.FirstName} {patient?.User?.LastName}-{reserveTimeDto.RequestDate.Date.ToJalaliDate()}:{string.Join(',', reserveTimeDto.RequestTimes.Select(x => x.To24Time()))}"
            });
            #region sms
            /* ارسال پیامک در صورت فعال بودن بعد از ثبت نوبت ( بجای پیامک زمان انتظار )*/

            if (centerSetting.SendSmsGetQueue == true)
            {
                if (string.IsNullOrEmpty(patient?.SmsPhone) == false)
                {
                    await _smsService.SendWithPatternAsync(new SendSmsWithPatternDto()
                    {
                        ClinicId = centerInfo.ClinicId,
                        OfficeId = centerInfo.OfficeId,
                        Mobile = patient?.SmsPhone,
                        PatternType = SmsPatternType.AddReserveTime2,
                        PatternValues = new string[]
                                            {
                                                centerName,
                                                reserveTimeDto.RequestDate.ToJalaliDate(),
                                                reserveTimeDto.RequestTimes.FirstOrDefault().To24Time(),
                                                centerName
                                            }
                    });

                }
            }
            #endregion

            // Ids are read after the save. If saving failed they are still the unsaved defaults.
            return lstReserve.Select(x => x.Id).ToList();
        }
        #endregion

        public async Task<List<int>> ReplaceReserveTimeV2Async(ReplaceReserveTimeDto reserveTimeDto,
            BaseCenterDto centerInfo = null, bool createdByIxlaLix = false)
        {

            throw new BadRequestException("قابلیت تغییر نوبت موقت برای رفع مشکل غیر فعال شده است");
        }
    }
}
