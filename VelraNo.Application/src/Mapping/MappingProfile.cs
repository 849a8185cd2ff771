/*
 * Static helpers for the AutoMapper profile that turn insurance contracts and performed-service
 * records into display names, staff shares and costs. Each one reads navigation properties that
 * must already be loaded, and missing data becomes a fallback value.
 */
using System.Text.Json;
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.SupplementaryInsurances;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.Mapping
{
    public partial class MappingProfile : Profile
    {
        #region Major Mapping

        private static string GetInsuranceNameByContract(InsuranceContract contract)
        {
            // This is also true when contract itself is null, which then falls through to the
            // fixed fallback label because the null-conditional contract type never equals Cash.
            if (contract?.InsuranceId == null)
            {
                return contract?.ContractType == InsuranceContractType.Cash
                    ? InsuranceContractType.Cash.GetDisplayName()
                    : "نا مشخص";
            }

            return contract.Insurance?.Name;
        }

        private static string GetDoneServiceAssistant(ICollection<DoneServiceUsers> users)
        {
            var assistant = users?.FirstOrDefault(x => x.AssistantId != null);
            if (assistant == null)
            {
                return string.Empty;
            }

            // String concatenation treats null parts as empty, so an entry without a loaded
            // Assistant yields a single space.
            return assistant.Assistant?.FirstName + " " + assistant.Assistant?.LastName;
        }

        private static string GetDoneServiceDoctors(ICollection<DoneServiceUsers> users)
        {
            var doctor = users?.FirstOrDefault(x => x.DoctorId != null);
            if (doctor == null)
            {
                return string.Empty;
            }

            return doctor.Doctor?.User?.FirstName + " " + doctor.Doctor?.User?.LastName;
        }

        private static long GetDoctorShareAmount(DoneService doneService)
        {
            var doctor = doneService.DoneServiceUsers.FirstOrDefault(x => x.DoctorId != null);
            // When the first doctor entry also carries an assistant, its share is reported as the
            // assistant's share instead (see GetAssistantShareAmount), so the doctor gets 0.
            if (doctor?.AssistantId != null)
                return 0;
            return doctor?.UserShareAmount ?? 0;
        }

        private static long GetAssistantShareAmount(DoneService doneService)
        {
            var assistant = doneService.DoneServiceUsers.FirstOrDefault(x => x.AssistantId != null);
            return assistant?.UserShareAmount ?? 0;
        }

        private static long GetServiceCost(DoneService doneService, bool useSupplementTariff)
        {
            if (useSupplementTariff && doneService.SupplementInsuranceShareAmount > 0)
            {
                // Per-unit contract price times count, for example 50000 × 3 = 150000; a missing
                // matching contract or price gives 0.
                return doneService.CenterServiceDetail.ServiceDetail?.SupplementContractServices?
                    .FirstOrDefault(x =>
                        x.SupplementaryInsuranceContractId == doneService.Reception.SupplemetInuranceContractId)?.Price * doneService.Count ?? 0;
            }

            return doneService.ServiceCost;
        }

        #endregion
    }
}
