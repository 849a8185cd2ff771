/*
 * Reads and writes one settings row per center, where a center is a clinic or office given by a
 * BaseCenterDto or, when none is passed, taken from ICenterService.GetCenterId(). An update either
 * inserts a new row, optionally followed by default insurance contracts, or maps the DTO onto the
 * stored row after permission checks. Reads never return null and fall back to a default DTO when
 * no row exists. All queries go through the injected ApplicationDbContext, so reads and writes
 * share its change tracker within a scope.
 */
using AutoMapper;
using LicenseManager.Services.Services;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.DTOs.Requests.CenterSetting;
using VelraNo.Application.DTOs.Requests.SmsApi;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;

namespace VelraNo.Infrastructure.Services
{
    public class CenterSettingService : ICenterSettingService, IScopedDependency
    {
        private readonly ApplicationDbContext _context;
        private readonly IMapper _mapper;
        private readonly ISmsService _smsService;
        private readonly IInsuranceContractService _inuContractService;
        private readonly ICenterService _centerService;
        private readonly IUserService _userService;

        public CenterSettingService(ApplicationDbContext context, IMapper mapper, ISmsService smsService,
            IInsuranceContractService inuContractService, ICenterService centerService, IUserService userService)
        {
            _context = context;
            _mapper = mapper;
            _smsService = smsService;
            _inuContractService = inuContractService;
            _centerService = centerService;
            _userService = userService;
        }

        public async Task AddCenterSettingAsync(int clinicId)
        {
            _centerService.GetCenterId();
        }

        public async Task UpdateCenterSettingAsync(CenterSettingDto centerSettingDto, int? clinicId = null, int? officeId = null)
        {
            Ensure.ArgumentNotNull(centerSettingDto, nameof(centerSettingDto));

            var centerInfo = _centerService.GetCenterId();
            // An explicit clinic or office replaces the current center entirely, so the setting is
            // looked up by the given center alone.
            if (clinicId != null || officeId != null)
            {
                centerInfo = new BaseCenterDto(clinicId, officeId);
            }

            // Enabling survey SMS is checked before any database work, so a center without a
            // dedicated line gets a BadRequestException and nothing is saved; a false or null flag
            // skips the SMS lookup entirely.
            if (centerSettingDto.SendSurveySms == true)
            {
                var getCLinicToken = await _smsService.GetSmsReportAsync(new GetSmsApiTokenDto{
                    ClinicId = centerInfo.ClinicId,
                    OfficeId = centerInfo.OfficeId
                });
                // A line number that is empty or only whitespace counts as missing.
                if (string.IsNullOrWhiteSpace(getCLinicToken.LineNumber))
                {
                    throw new BadRequestException("جهت فعالسازی پیامک نظر سنجی لطفا ابتدا اقدام به دریافت شماره پیامک اختصاصی نمائید");
                }
            }


            // The row is loaded with tracking, so mapping the DTO onto it below and calling
            // SaveChangesAsync is enough to persist the update.
            var setting = await _context.CenterSettings.FilterCenter(centerInfo).FirstOrDefaultAsync();
            if (setting is null)
            {
                // A new row starts from the DTO, but UseSiamCode is forced to true whatever the
                // DTO sent, creating the ElectronicPrescribe part first when the mapping left it
                // null.
                setting = _mapper.Map<CenterSetting>(centerSettingDto);
                if (setting.ElectronicPrescribe is null) setting.ElectronicPrescribe = new Domain.Entities.ElectronicPrescribe();
                setting.ElectronicPrescribe.UseSiamCode = true;
                setting.SetCenter(centerInfo);

                _context.CenterSettings.Add(setting);
                // The setting is saved before the default contracts are created, so a failure
                // while creating contracts still leaves the new setting row stored.
                await _context.SaveChangesAsync();
                if (centerSettingDto.CreateDefaultInsuranceContracts == true)
                    await _inuContractService.CreateDefaultContractForCenterAsync(centerInfo);
            }
            else
            {
                // Only a non-null VisitPageVersion that differs from the stored one needs a super
                // admin; sending the same value or null skips the check.
                if (setting.VisitPageVersion != centerSettingDto.VisitPageVersion && centerSettingDto.VisitPageVersion != null)
                {
                    //ValidateSuperAdmin
                    await _userService.ValidateUserIsSuperAdmin("این تغییر بایستی توسط سوپرادمین انجام گیرد در صورت نیاز با پشتیبانی تماس بگیرید.");
                }

                // Validation must run before the mapping, because it compares the request with the
                // stored values and after mapping they would already match.
                Validate(centerSettingDto, setting);
                _mapper.Map(centerSettingDto, setting);
                await _context.SaveChangesAsync();
            }

        }

        public async Task<CenterSettingDto> GetCenterSettingAsync(BaseCenterDto? centerInfo = null)
        {
            if (centerInfo is null)
            {
                centerInfo = _centerService.GetCenterId();
            }

            // Read-only lookup: AsNoTracking keeps the returned data out of the change tracker
            // that updates rely on.
            var setting = await _context.CenterSettings.AsNoTracking().FilterCenter(centerInfo).FirstOrDefaultAsync();

            // With no stored setting the mapper gets null; the fallback returns a default DTO, with
            // empty accounting options, so callers never receive null.
            return _mapper.Map<CenterSettingDto>(setting) ?? new CenterSettingDto { Accounting = new AccountingSettingDto() };
        }

        /// <summary>
        /// Synchronous twin of GetCenterSettingAsync, with the same center fallback and the same
        /// default DTO when no row exists.
        /// </summary>
        public CenterSettingDto GetCenterSetting(BaseCenterDto? centerInfo = null)
        {
            if (centerInfo is null)
            {
                centerInfo = _centerService.GetCenterId();
            }

            var setting = _context.CenterSettings.AsNoTracking().FilterCenter(centerInfo).FirstOrDefault();

            return _mapper.Map<CenterSettingDto>(setting) ?? new CenterSettingDto { Accounting = new AccountingSettingDto() };
        }

        public async Task ValidateIsCenterUseTariffAsync()
        {
            if (await IsCenterUseTariffAsync() == false)
            {
                throw new BadRequestException("فراخوانی این سرویس زمانی که مرکز از خدمات تعرفه ای استفاده نمی کند مجاز نمی باشد");
            }
        }

        public Task<bool> IsCenterUseTariffAsync()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Returns the entity itself, with Clinic and Office loaded; AsSplitQuery sends each
        /// include as its own SQL query instead of one joined query.
        /// </summary>
        public async Task<CenterSetting?> GetByClinicId(int? clinicId)
        {

            return await _context.CenterSettings
                .Include(x=>x.Clinic)
                .Include(x=>x.Office)
                .AsSplitQuery()
                .FirstOrDefaultAsync(x => x.ClinicId == clinicId);
        }

        /// <summary>
        /// Same as GetByClinicId, but matched on OfficeId.
        /// </summary>
        public async Task<CenterSetting?> GetByOfficeId(int? officeId)
        {
            return await _context.CenterSettings
                .Include(x => x.Clinic)
                .Include(x => x.Office)
                .AsSplitQuery()
                .FirstOrDefaultAsync(x => x.OfficeId == officeId);
        }

        /// <summary>
        /// Restricts only a change to UseSiamCode: a request without ElectronicPrescribe, or with
        /// the same value, passes, while any other user type than SuperAdmin gets a
        /// BadRequestException.
        /// </summary>
        private void Validate(CenterSettingDto request, CenterSetting currentSetting)
        {
            if (request.ElectronicPrescribe is not null && request.ElectronicPrescribe.UseSiamCode != currentSetting.ElectronicPrescribe.UseSiamCode)
            {
                if (_userService.CurrentUserTypeId() != AppUserType.SuperAdmin)
                {
                    throw new BadRequestException("شما مجاز به تغییر استفاده از کد سیام در نسخه نویسی نمی باشید ");
                }
            }
        }
    }
}
