/*
 * Describes one service an assistant can offer at reception: its detail, cost, insurance and fund
 * with their payment ceiling, national codes, tooth location, materials and teeth. Child entries
 * use this same type, so services nest into a tree.
 */
using VelraNo.Application.DTOs.Requests.CenterService;
using VelraNo.Application.DTOs.Responses.Doctor;
using VelraNo.Shared.AppEnums;
using System.Collections.Generic;

namespace VelraNo.Application.DTOs.Responses.Assitant
{
    public class GetAssistantCenterServiceForReceptionResponse
    {
        public int Id { get; set; }
        public int ServiceDetailId { get; set; }
        public long ServiceCost { get; set; }
        public int InsuranceId { get; set; }
        public int InsuranceFundsId { get; set; }
        public long InsurancePaymentCeiling { get; set; }
        /// <summary>
        /// PaymentMethod and PaymentMethodToDoctor use different enum types and are set
        /// independently.
        /// </summary>
        public ComputingDoctorServiceAmountType PaymentMethod { get; set; }
        public int CenterServiceId { get; set; }
        public string ServiceName { get; set; }
        public bool IsDelete { get; set; }
        public string InsuranceName { get; set; }
        public string InsuranceFundsName { get; set; }
        public int CenterServiceAccountingObjectId { get; set; }
        public int? ServiceDetailGroupId { get; set; }
        public CenterServicePaymentMethodForProvider PaymentMethodToDoctor { get; set; }
        public string ServiceDetailSalamatNationalCode { get; set; }
        public string ServiceDetailTaminNationalCode { get; set; }
        public string ServiceDetailNationalCode { get; set; }
        /// <summary>
        /// Nullable, so the detail may have no tooth location.
        /// </summary>
        public ToothLocation? ServiceDetailToothLocation { get; set; }
        public int? ServiceDetailCustomId { get; set; }
        public string ServiceDetailCustomName { get; set; }
        public string TaminSrvCode { get; set; }
        public bool HasQuestionnaire { get; set; }
        public bool HasSteps { get; set; }
        /// <summary>
        /// Nullable, so it can be left unset as well as true or false.
        /// </summary>
        public bool? ShowInLabReception { get; set; }


        /// <summary>
        /// These lists have no initializer and stay null unless the producer sets them.
        /// </summary>
        public List<CenterServiceDetailTeethDto> Teeth { get; set; }
        public List<GetCenterServiceMaterialResponse> CenterServiceMaterials { get; set; }
        /// <summary>
        /// Recursive: each child is itself a full service entry and can have children of its own.
        /// </summary>
        public IEnumerable<GetAssistantCenterServiceForReceptionResponse> Child { get; set; }
    }
}
