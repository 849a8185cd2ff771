/*
 * Records services a doctor performed at a centre and returns them as response rows. The method
 * first settles which doctor and which percentages apply, either by looking the doctor up by code
 * through two mediator queries or by taking the caller's token. It then loads the service detail
 * ids that are auto-added for the centre and medical speciality. For each requested service
 * detail, it inserts a doctor-service row, reloads the centre's detail rows to build a response,
 * increments that response's count and writes the count back to the inserted row. The update
 * depends on the id returned by the insert, so the two calls keep that order within each pass.
 */
using System.Linq;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorCenterService;
using VelraNo.Application.DTOs.Responses.DoctorCenterService;
using VelraNo.Application.DTOs.Responses.User;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Doctor.Request;

namespace VelraNo.Infrastructure.Services;

public partial class DoctorCenterService : IDoctorCenterService, IScopedDependency
{
    /// <summary>
    /// Returns one entry per item of DoctorCenterServiceDetails, in request order. An empty detail
    /// list inserts nothing and returns an empty list.
    /// </summary>
    public async Task<List<GetDoctorCenterServiceResponse>> AddManualDoctorCenterServices(AddDoctorCenterServiceDto addDoctorCenterServiceDto
        , bool CallFromMedicalPatientCompleteFolder = false)
    {
        var centerCalculationBasisPercent = await unitOfWork.CenterCalculationBasisPercentRepository.GetCenterCalculationBasisPercent();
        long doctorId;
        decimal doctorPercentage;
        var HolidayDoctorFinancialPercent = 0;
        var MorningDoctorFinancialPercent = 0;
        var EveningDoctorFinancialPercent = 0;
        var NightDoctorFinancialPercent = 0;
        // A supplied doctor code selects the doctor explicitly; otherwise the user from the token
        // is treated as the doctor. In either branch, shift percentages that are null at the
        // source stay 0.
        if (addDoctorCenterServiceDto.DoctorCode != null)
        {
            // The base and shift percentages come from the by-code query. The stored doctor id
            // comes from the by-username query, which is given the same code.
            var getFinancialPercent = await
                mediator.Send(new GetDoctorByCodeQuery(addDoctorCenterServiceDto.DoctorCode));
            doctorPercentage = getFinancialPercent.DoctorPercentage;
            var getDoctorByUserName =
                await mediator.Send(new GetDoctorByUserNameQuery(addDoctorCenterServiceDto.DoctorCode));
            doctorId = getDoctorByUserName.Id;
            if (getFinancialPercent.HolidayDoctorPercentage != null)
                HolidayDoctorFinancialPercent = (int)getFinancialPercent.HolidayDoctorPercentage;
            if (getFinancialPercent.MorningDoctorPercentage != null)
                MorningDoctorFinancialPercent = (int)getFinancialPercent.MorningDoctorPercentage;
            if (getFinancialPercent.EveningDoctorPercentage != null)
                EveningDoctorFinancialPercent = (int)getFinancialPercent.EveningDoctorPercentage;
            if (getFinancialPercent.NightDoctorPercentage != null)
                NightDoctorFinancialPercent = (int)getFinancialPercent.NightDoctorPercentage;
        }
        else
        {
            var userInfo = GetUserInfoFromToken();
            // A missing base percentage on the token becomes 0, and that 0 is what the per-service
            // amount is calculated from.
            doctorPercentage = userInfo.DoctorFinancialPercent ?? 0;
            doctorId = userInfo.Id;
            if (userInfo.HolidayDoctorFinancialPercent != null)
                HolidayDoctorFinancialPercent = (int)userInfo.HolidayDoctorFinancialPercent;
            if (userInfo.MorningDoctorFinancialPercent != null)
                MorningDoctorFinancialPercent = (int)userInfo.MorningDoctorFinancialPercent;
            if (userInfo.EveningDoctorFinancialPercent != null)
                EveningDoctorFinancialPercent = (int)userInfo.EveningDoctorFinancialPercent;
            if (userInfo.NightDoctorFinancialPercent != null)
                NightDoctorFinancialPercent = (int)userInfo.NightDoctorFinancialPercent;
        }

        var doctorCenterServices =
            new List<GetDoctorCenterServiceResponse>();
       
        // Fetched once before the loop. The result feeds only the AutoAdd flag on each response.
        var doctorAutoAddCenterServices =
            await unitOfWork.DoctorAutoAddCenterServiceRepository.GetDoctorAutoAddCenterServiceDetailIds(addDoctorCenterServiceDto.CenterId
                ,getMedicalSpecialityId());
        
        foreach (var addDoctorCenterServiceDetailDto in addDoctorCenterServiceDto.DoctorCenterServiceDetails)
        {
            // Asks for the centre's service detail with ServiceDetail and its custom ids, since
            // ServiceDetail.Id is read below to match the centre's detail rows.
            var drCenterServiceDetail =
                await unitOfWork.CenterServiceDetailsRepository.GetCenterServiceDetailByIdWithParam(
                    addDoctorCenterServiceDetailDto.CenterServiceDetailId
                    , cs => cs.ServiceDetail.ServiceDetailCustomIds);
            // Only the base percentage enters this amount. The shift percentages are stored as
            // they are and are not applied here.
            var doctorFinancialAmount = CalculationFinancialAmount(doctorPercentage,
                drCenterServiceDetail.DoctorFinancialAmount);
            // Inserts the doctor's service row with the DTO's count and discount. The returned
            // centerServiceCustomId is the key the later UpdateAsync uses, so this insert has to
            // come first.
            var response = await unitOfWork.DoctorCenterServiceRepository.AddAsync(
                new VelraNo.Domain.Entities.DoctorCenterService.DoctorCenterServiceInsertOrUpdate
                {
                    CenterId = addDoctorCenterServiceDto.CenterId,
                    DoctorId = doctorId,
                    CenterServiceDetailId = addDoctorCenterServiceDetailDto.CenterServiceDetailId,
                    DoctorFinancialPercent = doctorPercentage,
                    ServiceCount = addDoctorCenterServiceDetailDto.ServiceCount,
                    DoctorFinancialAmount = doctorFinancialAmount,
                    DoctorDiscountAmount = addDoctorCenterServiceDetailDto.DoctorDiscountAmount,
                    MedicalSpecialityId = getMedicalSpecialityId().id,
                    HolidayDoctorFinancialPercent = HolidayDoctorFinancialPercent,
                    MorningDoctorFinancialPercent = MorningDoctorFinancialPercent,
                    EveningDoctorFinancialPercent = EveningDoctorFinancialPercent,
                    NightDoctorFinancialPercent = NightDoctorFinancialPercent
                });


            // Reloaded on every pass after the insert. The response is built from the centre's
            // stored detail rows, not from the amount and percentages just inserted.
            // CenterFinancialPercent is 100 minus the row's DoctorFinancialPercent, so 30 gives
            // 70. Because ?? binds looser than the minus, a missing percentage yields 0 rather
            // than 100.
            var drCenterServiceDetails =
            await unitOfWork.DoctorCenterServiceRepository.DrCenterServiceDetailsRepo.GetDrCenterServiceDetailsByCenterId(addDoctorCenterServiceDto.CenterId);

            // Each pass appends the centre's first detail row for the requested service, mapped to a
            // response; if there is no such row, a null entry is appended.
            doctorCenterServices.Add(drCenterServiceDetails.Where(x => x.ServiceDetailId == drCenterServiceDetail.ServiceDetail.Id).Select(x => new GetDoctorCenterServiceResponse
            {
                ServiceName = x.ServiceDetail.Title,
                ServiceDetailNationalCode = x.ServiceDetail.NationalCode
                , Id = (drCenterServiceDetails.FirstOrDefault(ds => ds.ServiceDetailId == x.ServiceDetailId))?.Id ?? 0
                , DoctorFinancialPercent = (drCenterServiceDetails.FirstOrDefault(ds => ds.ServiceDetailId == x.ServiceDetailId))?.DoctorFinancialPercent,
                    DoctorFinancialAmount=drCenterServiceDetails.FirstOrDefault(ds => ds.ServiceDetailId == x.ServiceDetailId)?.DoctorFinancialAmount ?? 0,
                    CenterFinancialPercent = 100-(drCenterServiceDetails.FirstOrDefault(ds => ds.ServiceDetailId == x.ServiceDetailId))?.DoctorFinancialPercent ?? 0,
                HolidayDoctorFinancialPercent = (drCenterServiceDetails.FirstOrDefault(ds => ds.ServiceDetailId == x.ServiceDetailId))?.HolidayDoctorFinancialPercent ?? 0,
                MorningDoctorFinancialAmount = (drCenterServiceDetails.FirstOrDefault(ds => ds.ServiceDetailId == x.ServiceDetailId))?.MorningDoctorFinancialAmount ?? 0,
                MorningDoctorFinancialPercent = (drCenterServiceDetails.FirstOrDefault(ds => ds.ServiceDetailId == x.ServiceDetailId))?.MorningDoctorFinancialPercent ?? 0,
                EveningDoctorFinancialPercent = (drCenterServiceDetails.FirstOrDefault(ds => ds.ServiceDetailId == x.ServiceDetailId))?.EveningDoctorFinancialPercent ?? 0,
                EveningDoctorFinancialAmount = (drCenterServiceDetails.FirstOrDefault(ds => ds.ServiceDetailId == x.ServiceDetailId))?.EveningDoctorFinancialAmount ?? 0,
                NightDoctorFinancialAmount = (drCenterServiceDetails.FirstOrDefault(ds => ds.ServiceDetailId == x.ServiceDetailId))?.NightDoctorFinancialAmount ?? 0,
                NightDoctorFinancialPercent = (drCenterServiceDetails.FirstOrDefault(ds => ds.ServiceDetailId == x.ServiceDetailId))?.NightDoctorFinancialPercent ?? 0,
                CalculationBasisPercent = (drCenterServiceDetails.FirstOrDefault(ds => ds.ServiceDetailId == x.ServiceDetailId))?.CalculationBasisPercent ?? 0m,
                    ServiceDetailId = x.ServiceDetailId,
                    ServiceDetailCustomId = x.ServiceDetail?.ServiceDetailCustomIds?.FirstOrDefault()?.CustomId,
                    ServiceDetailCustomName = x.ServiceDetail?.ServiceDetailCustomIds?.FirstOrDefault()?.CustomName,
                    
                AutoAdd = doctorAutoAddCenterServices.Any(serviceDetailId => serviceDetailId ==
                                                                             x.ServiceDetailId)
            }).FirstOrDefault());

            // Only the entry added in this pass is incremented, and its count is written back.
            doctorCenterServices.LastOrDefault().ServiceCount++;
            // ServiceCount is not set in the mapping, so after the increment it holds the response
            // type's default plus one; a numeric default of 0 becomes 1. That count is written
            // onto the row inserted above, keyed by its custom id, so the stored count becomes
            // this value rather than the DTO's ServiceCount.
            await unitOfWork.DoctorCenterServiceRepository.UpdateAsync(response.centerServiceCustomId,
                new VelraNo.Domain.Entities.DoctorCenterService.DoctorCenterServiceInsertOrUpdate
                {
                    CenterServiceDetailId = drCenterServiceDetail.Id,
                    ServiceCount = doctorCenterServices.LastOrDefault().ServiceCount,
                    DoctorCenterServiceCustomId = response.centerServiceCustomId
                });
        }

        // Entries stay in request order, null ones included, so entry i corresponds to detail item
        // i.
        return doctorCenterServices;
    }
}
