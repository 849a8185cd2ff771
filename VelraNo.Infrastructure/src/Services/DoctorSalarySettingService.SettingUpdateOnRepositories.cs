/*
 * Applies a changed doctor salary setting and carries the change through to each of the doctor's
 * center services. The update method stores the new amount first, optionally removes the center
 * limit, then reloads the setting and the doctor's services. For each service it refreshes the
 * center budgeting type and recomputes costs, either through a calculator chain for porsanti
 * budgeting or through a sole-share calculation otherwise. A second method builds a salary receipt
 * from an archived payment and its detail.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Doctor;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Responses.Doctor;
using VelraNo.Application.DTOs.Responses.DoctorSalary;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.SalarySetting;
using VelraNo.Domain.Enums;
using VelraNo.Infrastructure.Chains.Builder;
using VelraNo.Infrastructure.Chains.Calcultors;
using VelraNo.Infrastructure.Persistence;
using VelraNo.Shared.Types;

namespace VelraNo.Infrastructure.Services;

public partial class DoctorSalarySettingService : IDoctorSalaryService, IScopedDependency
{
    /// <summary>
    /// Later steps reread the setting by id, so the amount update must come first for the
    /// recalculations to see the new value.
    /// </summary>
    public async Task UpdateDoctorSalarySetting(UpdateDoctorSalarySettingDto request)
    {
        // اعمال تغییرات مقدار
        var res1 = await _doctorSalarySettingCommandRepository.UpdateSalarySettingAmount(
            request.DoctorSalarySettingId,
            request.Value);



        //حذف سقف درمانگاه
        if (request.IsNeedCenterCalculate == false)
        {
            // The doctor id comes from the result of the amount update, so this runs only after
            // that update and only when center calculation is not requested.
            await _archivePaymentCommandRepository.DeleteLimitAndReApprove(res1.Value.DoctorId!.Value);
        }

        
        //گرفتن تنظیمات حقوق دکتر
        var setting = await _doctorSalarySettingCommandRepository.GetByIdWithDoctor(request.DoctorSalarySettingId);

        //گرفتن همه بیماران تنظیمات
        var doctorCenterServices = await _doctorCenterServiceCommandRepository.GetWithDoctor(setting.DoctorId.Value);

        //بروزرسانی نوع دفترچه جدید
        ConvertSalarySettingBookletTypes(request.DoctorSalarySettingId);



        // Each service is processed one at a time, and each makes several repository calls that
        // depend on the previous one.
        foreach (var doctorCenterService in doctorCenterServices)
        {
            //پیدا کردن تنظیمات درمانگاه
            var (bookletType, version) = doctorCenterService.IsConstantTariff
                ? new ValueTuple<int, long>(1, 0)
                : (doctorCenterService.BookletType.Value, doctorCenterService.TariffVersion.Value);
            // Constant-tariff services look up the center setting with booklet type 1 and version
            // 0; other services use their own booklet type and tariff version, which must be
            // non-null.
            var centerSalarySetting =
                await _doctorSalarySettingCommandRepository.GetCenterSalarySetting(doctorCenterService.CenterId.Value,
                    bookletType, version,
                    setting.Specialty, setting.ExperienceLevel);

            //ذخیره نوع بودجه بندی درمان گاه
            var currentBudgetingType = doctorCenterService.CenterBudgetingTypeId;

            //بروزرسانی تنظیمات بودجه بندی درمانگاهی
            await _doctorCenterServiceCommandRepository.UpdateCenterBudgetingTypeAccordingToCenterSetting(
                request.DoctorSalarySettingId, doctorCenterService.DoctorServiceId!.Value);

            // The same service is read again after the budgeting update so that its new budgeting
            // type can be compared with currentBudgetingType, which was captured before the
            // update.
            var doctorCenterServiceNew =
                await _doctorCenterServiceCommandRepository.GetById(doctorCenterService.DoctorServiceId.Value);

            //آیا بودجه ی جدید درمانگاهی یکسان هستست    
            var isEqual = currentBudgetingType.Value != doctorCenterServiceNew.CenterBudgetingTypeId.Value;
            //آیا بودجه ی پورسانتی درمانگاهی هست
            var isPorsantiNew = doctorCenterServiceNew.CenterBudgetingType?.Type == nameof(BudgetingType.Porsanti);
            // isEqual is true when the budgeting type changed. The cost updates in both branches
            // below run only when it is false, meaning the type stayed the same.
            if (isPorsantiNew)
            {
                //بگیر منیجر های بودجه بندی را 
                var doctorCenterServiceNew2 =
                    await _doctorCenterServiceCommandRepository.GetWithCenterBudgetingTypeById(doctorCenterService
                        .DoctorServiceId.Value);

                // Manager Type values taken from the budgeting type on this third read become the
                // calculator chain. The null-forgiving operator requires CenterBudgetingType to be
                // present.
                var calculatorManager = new CalculatorManager(doctorCenterServiceNew2.CenterBudgetingType!.Managers
                    .Select(o => o.Type)
                    .ToArray());


                //استفاده از مدیریت محاسبات
                var result = await calculatorManager.Calculate(new CalculateChainArgs()
                {
                    CenterBudgetingType = doctorCenterServiceNew2.CenterBudgetingType,
                    CenterBudgetingSetting = centerSalarySetting,
                    DoctorCenterService = doctorCenterServiceNew2,
                    DoctorSalarySetting = setting
                });

                //ذخیره تغییرات
                await _doctorSalarySettingCommandRepository.SaveChangesAsync();

                // The Fake amounts are copied from the pre-update snapshot onto the reread entity
                // before the porsanti cost update, which is given the chain result and the
                // original service.
                if (isEqual == false)
                {
                    // قرار دادن فیلدهای موقت در داکتر سرویس جدید
                    doctorCenterServiceNew.FakeFeesAmount = doctorCenterService.FakeFeesAmount;
                    doctorCenterServiceNew.FakeDoctorShareAmount = doctorCenterService.FakeDoctorShareAmount;
                    doctorCenterServiceNew.FakeDoctorTaxAmount = doctorCenterService.FakeDoctorTaxAmount;
                    doctorCenterServiceNew.FakeCenterCalculateAmount = doctorCenterService.FakeCenterCalculateAmount;

                    //ذخیره تغییرات مبالغ جدید
                    await _doctorCenterServiceCommandRepository.UpdateCostForPorsanti(result, doctorCenterService);
                }
            }
            else
            {
                //گرفتن مقادیرصرفا مالیات و سهم دکتر
                var doctorShareAmount = new DoctorCenterServiceCalculator().CalculateSoleShare(
                    centerSalarySetting.DoctorSalarySetting.SalaryAmount,
                    centerSalarySetting.Contribution, setting.Tax);

                // The sole share is computed from the center salary amount, the contribution and
                // the doctor's tax. ShareRatio must be non-null here.
                if (isEqual == false)
                {
                    //ذخیره در پایگاه داده
                    await _doctorCenterServiceCommandRepository.UpdateCostForSolarAmounts(
                        centerSalarySetting.DoctorSalarySetting.SalaryAmount,
                        centerSalarySetting.Contribution, centerSalarySetting.ShareRatio!.Value,
                        setting.Tax, doctorCenterService.Id,
                        doctorShareAmount, doctorShareAmount.TaxAmount, doctorCenterService.FakeFeesAmount);
                }
            }
        }
    }

    /// <summary>
    /// Despite the parameter name, the value is used as the archive payment id for the lookup.
    /// </summary>
    public async Task<GetSalaryReceiptResponse> GetSalaryReceipt(int doctorSalarySettingId)
    {
        var archive = await _archivePaymentCommandRepository.GetById(doctorSalarySettingId);
        var detail = archive.Detail;

        // The archive and its Detail are passed separately to the response factory.
        return GetSalaryReceiptResponse.FillResponse(archive, detail);
    }
}
