/*
 * Registers AutoMapper maps in both directions: from request DTOs to domain entities, and from
 * entities to response DTOs. Most maps need no setup. A few set members by hand. They build full
 * names as first name, a space and last name, and lift fields from related entities. Images and
 * logos are converted between base64 text and byte arrays, and an enum gets a display name. The
 * shared-folder service balance is a sum over the patient's wallets whose clinic and office both
 * match the reception's. With no matching wallet, that sum is 0. Hot keys are converted between
 * their stored string and a two-key value by a pair of type converters. The maps share no state,
 * and their order in the constructor does not matter.
 */
using AutoMapper;

namespace VelraNo.Application.Mapping;

/// <summary>
/// The maps of the clinic list, service detail, insurance fund and contract, laboratory, medical
/// record and visit note services; members are matched by name.
/// </summary>
public class ServicesAndRecordsMappingProfile : Profile
{
    /// <summary>
    /// Every map is declared here, so AutoMapper learns them once, when a configuration that
    /// includes this profile is built. A source and destination pair declared twice would clash.
    /// Several entities map to more than one DTO, which is allowed because the destination types
    /// differ.
    /// </summary>
    public ServicesAndRecordsMappingProfile()
    {
        // Two different source types feed the same select-list DTO. Each relies on name matching,
        // so the entity's own members must share names with the DTO's. Compare the disease map
        // below, which has to route Name to Title by hand.
        CreateMap<global::VelraNo.Domain.Entities.AllergiesGroup, global::VelraNo.Application.DTOs.Responses.SelectListResponseDto>();
        CreateMap<global::VelraNo.Domain.Entities.AllergiesSign, global::VelraNo.Application.DTOs.Responses.SelectListResponseDto>();
        // Request-to-entity maps like this one set every entity member whose name matches a DTO
        // member. Members with no match keep their default or existing values.
        CreateMap<global::VelraNo.Application.DTOs.Requests.Allergies.AddPatientAllergyDto, global::VelraNo.Domain.Entities.PatientAllergy>();
        CreateMap<global::VelraNo.Domain.Entities.PatientAllergy, global::VelraNo.Application.DTOs.Responses.Allergies.GetPatientAllergiesResponse>();
        // The create and update DTOs share one destination entity. When an update DTO is mapped
        // onto an existing entity, each matched member is overwritten, even with null or default
        // values, because no condition is set to skip them.
        CreateMap<global::VelraNo.Application.DTOs.Requests.AwarenessMethods.CreateAwarenessMethodDto, global::VelraNo.Domain.Entities.AwarenessMethod>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.AwarenessMethods.UpdateAwarenessMethodDto, global::VelraNo.Domain.Entities.AwarenessMethod>();
        // Both response types sit in a Requests namespace. AutoMapper only compares types and
        // member names, so the namespace has no effect on the map.
        CreateMap<global::VelraNo.Domain.Entities.AwarenessMethod, global::VelraNo.Application.DTOs.Requests.AwarenessMethods.GetAwarenessMethodResponse>();
        CreateMap<global::VelraNo.Domain.Entities.AwarenessMethod, global::VelraNo.Application.DTOs.Requests.AwarenessMethods.GetAwarenessMethodSelectListResponse>();
        // A bank comes in as one DTO and goes out as either a list item or a single-bank response.
        // The two outgoing maps are separate, so each response gets only the members its own type
        // declares.
        CreateMap<global::VelraNo.Application.DTOs.Requests.Bank.BankDto, global::VelraNo.Domain.Entities.Bank>();
        CreateMap<global::VelraNo.Domain.Entities.Bank, global::VelraNo.Application.DTOs.Responses.Bank.BankForResponse>();
        CreateMap<global::VelraNo.Domain.Entities.Bank, global::VelraNo.Application.DTOs.Responses.Bank.SingleBankForResponse>();
        // The body organ entity lives in a Physiotherapy sub-namespace. The full type name must be
        // kept, or the map would bind to a different type or fail to compile.
        CreateMap<global::VelraNo.Application.DTOs.Requests.BodyOrgan.AddBodyOrganDto, global::VelraNo.Domain.Entities.Physiotherapy.BodyOrgan>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.BodyOrgan.UpdateBodyOrganDto, global::VelraNo.Domain.Entities.Physiotherapy.BodyOrgan>();
        CreateMap<global::VelraNo.Domain.Entities.Physiotherapy.BodyOrgan, global::VelraNo.Application.DTOs.Responses.BodyOrgan.GetBodyOrganResponse>();
        // These two lines together give the same result as one map with ReverseMap: a booklet can
        // be mapped from the DTO to the entity and back.
        CreateMap<global::VelraNo.Application.DTOs.Requests.Booklet.BookletDto, global::VelraNo.Domain.Entities.BookLetInsuranceType>();
        CreateMap<global::VelraNo.Domain.Entities.BookLetInsuranceType, global::VelraNo.Application.DTOs.Requests.Booklet.BookletDto>();
        // The destination entity type is spelled CeneterParaClinicReportSetting, and the map must
        // use that exact spelling to bind to it.
        CreateMap<global::VelraNo.Application.DTOs.Requests.CenterParaClinicReportSetting.AddCenterParaClinicReportSettingDto, global::VelraNo.Domain.Entities.CeneterParaClinicReportSetting>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.CenterParaClinicReportSetting.UpdateCenterParaClinicReportSettingDto, global::VelraNo.Domain.Entities.CeneterParaClinicReportSetting>();
        CreateMap<global::VelraNo.Domain.Entities.CeneterParaClinicReportSetting, global::VelraNo.Application.DTOs.Responses.CenterParaClinicReportSetting.GetCenterParaClinicReportSettingResponse>();
        // Only a price-setting update is mapped here; no map back to a response is declared for
        // this entity in this profile.
        CreateMap<global::VelraNo.Application.DTOs.Requests.CenterService.UpdateCenterServicePriceSettingDto, global::VelraNo.Domain.Entities.ServiceDetailPriceSetting>();
        // A custom lab work list has three outgoing shapes, by id, list and select list. Its
        // service rows are mapped by a separate nested map further down.
        CreateMap<global::VelraNo.Application.DTOs.Requests.CustomLabWorkLists.CreateCustomLabWorkListRequestDto, global::VelraNo.Domain.Entities.CustomLabWorkList>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.CustomLabWorkLists.UpdateCustomLabWorkListRequestDto, global::VelraNo.Domain.Entities.CustomLabWorkList>();
        CreateMap<global::VelraNo.Domain.Entities.CustomLabWorkList, global::VelraNo.Application.DTOs.Requests.CustomLabWorkLists.GetCustomLabWorkListByIdResponseDto>();
        CreateMap<global::VelraNo.Domain.Entities.CustomLabWorkList, global::VelraNo.Application.DTOs.Requests.CustomLabWorkLists.GetCustomLabWorkListResponseDto>();
        CreateMap<global::VelraNo.Domain.Entities.CustomLabWorkList, global::VelraNo.Application.DTOs.Requests.CustomLabWorkLists.GetCustomLabWorkListSelectListResponseDto>();
        // Dental status add and update DTOs both go onto the same entity by name matching.
        CreateMap<global::VelraNo.Application.DTOs.Requests.DentalStatus.AddDentalStatusDto, global::VelraNo.Domain.Entities.DentalStatus>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.DentalStatus.UpdateDentalStatusDto, global::VelraNo.Domain.Entities.DentalStatus>();
        // The full name is built from the patient's linked user. With FirstName "A" and LastName
        // "B", the result is "A B". When only one name is null, C# string concatenation treats it
        // as empty, so the result keeps a leading or trailing space, for example " B".
        CreateMap<global::VelraNo.Domain.Entities.DentalStatus, global::VelraNo.Application.DTOs.Responses.DentalStatus.DentalStatusResponse>()
            .ForMember(d => d.PatientFullName, o => o.MapFrom(s => s.Patient.User.FirstName + " " + s.Patient.User.LastName));
        // Adding and updating a disease copies members by name. Only the outgoing select-list map
        // below needs a hand-set member.
        CreateMap<global::VelraNo.Application.DTOs.Requests.Disease.AddDiseaseDto, global::VelraNo.Domain.Entities.Disease>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.Disease.UpdateDiseaseDto, global::VelraNo.Domain.Entities.Disease>();
        // A disease has no Title member matching the select list, so its Name is routed into
        // Title. Without this, Title would stay unset.
        CreateMap<global::VelraNo.Domain.Entities.Disease, global::VelraNo.Application.DTOs.Responses.SelectListResponseDto>().ForMember(d => d.Title, o => o.MapFrom(s => s.Name));
        // A health-info group maps to the setting response, and its attributes map to the
        // attribute DTO. If the group response holds those attributes, this second map is what
        // converts them.
        CreateMap<global::VelraNo.Domain.Entities.GeneralHealthInfoGroup, global::VelraNo.Application.DTOs.Responses.GeneralHealthInfoSetting.GeneralHealthInfoSettingResponseDto>();
        CreateMap<global::VelraNo.Domain.Entities.GeneralHealthInfoAttribute, global::VelraNo.Application.DTOs.Responses.GeneralHealthInfoSetting.GeneralHealthInfoAttributeDto>();
        // Categories and groups of general health info each get create, update and read maps, all
        // by name matching.
        CreateMap<global::VelraNo.Application.DTOs.Requests.GeneralHealthInfoCategory.CreateGeneralHealthInfoCategoryDto, global::VelraNo.Domain.Entities.GeneralHealthInfoCategory>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.GeneralHealthInfoCategory.UpdateGeneralHealthInfoCategoryDto, global::VelraNo.Domain.Entities.GeneralHealthInfoCategory>();
        CreateMap<global::VelraNo.Domain.Entities.GeneralHealthInfoCategory, global::VelraNo.Application.DTOs.Requests.GeneralHealthInfoCategory.GetGeneralHealthInfoCategoryResponse>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.GeneralHealthInfoGroup.CreateGeneralHealthInfoGroupDto, global::VelraNo.Domain.Entities.GeneralHealthInfoGroup>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.GeneralHealthInfoGroup.UpdateGeneralHealthInfoGroupDto, global::VelraNo.Domain.Entities.GeneralHealthInfoGroup>();
        CreateMap<global::VelraNo.Domain.Entities.GeneralHealthInfoGroup, global::VelraNo.Application.DTOs.Responses.GeneralHealthInfoGroup.GetGeneralHealthInfoGroupDto>();
        // The attribute's type, group id and options are lifted from the related Attribute onto
        // the flat response. The same three members are set the same way for the full-data
        // response below, so a change to one should be made to both.
        CreateMap<global::VelraNo.Domain.Entities.GeneralHealthInformation, global::VelraNo.Application.DTOs.Requests.GeneralHealthInfo.GeneralHealthInfoBodyResponse>()
            .ForMember(d => d.AttributeType, o => o.MapFrom(s => s.Attribute.AttributeType)).ForMember(d => d.GroupId, o => o.MapFrom(s => s.Attribute.GroupId)).ForMember(d => d.Options, o => o.MapFrom(s => s.Attribute.Options));
        // This is the same attribute lifting as the map above, but for the full-data response
        // type.
        CreateMap<global::VelraNo.Domain.Entities.GeneralHealthInformation, global::VelraNo.Application.DTOs.Requests.GeneralHealthInfo.GeneralHealthInfoBodyFullDataResponse>()
            .ForMember(d => d.AttributeType, o => o.MapFrom(s => s.Attribute.AttributeType)).ForMember(d => d.GroupId, o => o.MapFrom(s => s.Attribute.GroupId)).ForMember(d => d.Options, o => o.MapFrom(s => s.Attribute.Options));
        // This map goes the other way and has no hand-set members. The attribute type, group id
        // and options lifted in the two maps above are not written back through Attribute.
        CreateMap<global::VelraNo.Application.DTOs.Requests.GeneralHealthInfo.GeneralHealthInfoBodyDto, global::VelraNo.Domain.Entities.GeneralHealthInformation>();
        // Insurance funds and their subsidies each get add, update and read maps by name matching.
        CreateMap<global::VelraNo.Application.DTOs.Requests.InsuranceFunds.AddInsuranceFundDto, global::VelraNo.Domain.Entities.InsuranceFunds>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.InsuranceFunds.UpdateInsuranceFundDto, global::VelraNo.Domain.Entities.InsuranceFunds>();
        CreateMap<global::VelraNo.Domain.Entities.InsuranceFunds, global::VelraNo.Application.DTOs.Responses.InsuranceFunds.GetInsuranceFundsResponse>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.InsuranceFundsSubsidy.AddInsuranceFundsSubsidyDto, global::VelraNo.Domain.Entities.InsuranceFundsSubsidies>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.InsuranceFundsSubsidy.UpdateInsuranceFundsSubsidyDto, global::VelraNo.Domain.Entities.InsuranceFundsSubsidies>();
        CreateMap<global::VelraNo.Domain.Entities.InsuranceFundsSubsidies, global::VelraNo.Application.DTOs.Responses.InsuranceFundsSubsidy.GetInsuranceFundsSubsidyResponse>();
        // The insurance list response is filled by name matching from the Insurance entity alone.
        CreateMap<global::VelraNo.Domain.Entities.Insurance, global::VelraNo.Application.DTOs.Responses.GetInsuranceListResponse>();
        // Interests get add, update and read maps, all by name matching.
        CreateMap<global::VelraNo.Application.DTOs.Requests.Interests.AddInterestDto, global::VelraNo.Domain.Entities.Interests>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.Interests.UpdateInterestDto, global::VelraNo.Domain.Entities.Interests>();
        CreateMap<global::VelraNo.Domain.Entities.Interests, global::VelraNo.Application.DTOs.Responses.Interests.GetInterestResponse>();
        // Laboratory norm labels are only read here; no map into the entity is declared.
        CreateMap<global::VelraNo.Domain.Entities.Laboratory.LaboratoryNormLabel, global::VelraNo.Application.DTOs.Requests.LaboratoryNormLabels.GetLaboratoryNormLabelResponse>();
        // The medical certificate's add and update DTOs fill the entity by name. The response
        // below adds the patient's full name.
        CreateMap<global::VelraNo.Application.DTOs.Requests.MedicalCertificate.AddMedicalCertificateRequestDto, global::VelraNo.Domain.Entities.MedicalCertificate>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.MedicalCertificate.UpdateMedicalCertificateRequestDto, global::VelraNo.Domain.Entities.MedicalCertificate>();
        // The full name is built from the patient's user in the same way as for dental status.
        CreateMap<global::VelraNo.Domain.Entities.MedicalCertificate, global::VelraNo.Application.DTOs.Responses.MedicalCertificate.MedicalCertificateResponse>()
            .ForMember(d => d.PatientFullName, o => o.MapFrom(s => s.Patient.User.FirstName + " " + s.Patient.User.LastName));
        // Consent templates and consents share this pattern: add and update maps into the entity,
        // and one read map out.
        CreateMap<global::VelraNo.Application.DTOs.Requests.MedicalConsentTemplate.AddMedicalConsentTemplateDto, global::VelraNo.Domain.Entities.MedicalConsentTemplate>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.MedicalConsentTemplate.UpdateMedicalConsentTemplateDto, global::VelraNo.Domain.Entities.MedicalConsentTemplate>();
        CreateMap<global::VelraNo.Domain.Entities.MedicalConsentTemplate, global::VelraNo.Application.DTOs.Responses.MedicalConsentTemplate.GetMedicalConsentTemplateResponse>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.MedicalConsent.AddMedicalConsentDto, global::VelraNo.Domain.Entities.MedicalConsent>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.MedicalConsent.UpdateMedicalConsentDto, global::VelraNo.Domain.Entities.MedicalConsent>();
        // The consent response takes the patient's full name from the linked user, the same way as
        // the other patient-facing maps.
        CreateMap<global::VelraNo.Domain.Entities.MedicalConsent, global::VelraNo.Application.DTOs.Responses.MedicalConsent.GetMedicalConsentResponse>()
            .ForMember(d => d.PatientFullName, o => o.MapFrom(s => s.Patient.User.FirstName + " " + s.Patient.User.LastName));
        // Medical tests get add, update and read maps by name; the read DTO sits in a Requests
        // namespace.
        CreateMap<global::VelraNo.Application.DTOs.Requests.MedicalTests.AddMedicalTestDto, global::VelraNo.Domain.Entities.MedicalTest>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.MedicalTests.UpdateMedicalTestDto, global::VelraNo.Domain.Entities.MedicalTest>();
        CreateMap<global::VelraNo.Domain.Entities.MedicalTest, global::VelraNo.Application.DTOs.Requests.MedicalTests.GetMedicalTestResponse>();
        // A para-clinic report template maps to both a list response and a by-id response, so each
        // response type can expose a different set of members.
        CreateMap<global::VelraNo.Application.DTOs.Requests.ParaClinicReportTemplate.AddParaClinicReportTemplateDto, global::VelraNo.Domain.Entities.ParaClinicReportTemplate>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.ParaClinicReportTemplate.UpdateParaClinicReportTemplateDto, global::VelraNo.Domain.Entities.ParaClinicReportTemplate>();
        CreateMap<global::VelraNo.Domain.Entities.ParaClinicReportTemplate, global::VelraNo.Application.DTOs.Responses.ParaClinicReportTemplate.GetParaClinicReportTemplateResponse>();
        CreateMap<global::VelraNo.Domain.Entities.ParaClinicReportTemplate, global::VelraNo.Application.DTOs.Responses.ParaClinicReportTemplate.GetParaClinicReportTemplateByIdResponse>();
        // Para-clinic report types get create, update, read and select-list maps.
        CreateMap<global::VelraNo.Application.DTOs.Requests.ParaClinicReportType.CreateParaClinicReportTypeDto, global::VelraNo.Domain.Entities.ParaClinicReportType>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.ParaClinicReportType.UpdateParaClinicReportTypeDto, global::VelraNo.Domain.Entities.ParaClinicReportType>();
        CreateMap<global::VelraNo.Domain.Entities.ParaClinicReportType, global::VelraNo.Application.DTOs.Requests.ParaClinicReportType.GetParaClinicReportTypeDto>();
        CreateMap<global::VelraNo.Domain.Entities.ParaClinicReportType, global::VelraNo.Application.DTOs.Requests.ParaClinicReportType.GetParaClinicReportTypeSelectListDto>();
        // ParaClinics and TaminParaClinic map to their own response types with no hand-set
        // members.
        CreateMap<global::VelraNo.Domain.Entities.ParaClinics, global::VelraNo.Application.DTOs.Responses.ParaClinics.ParaClinicsResponse>();
        CreateMap<global::VelraNo.Domain.Entities.TaminParaClinic, global::VelraNo.Application.DTOs.Responses.ParaClinics.TaminParaClinicsResponse>();
        // A prescribed laboratory is only read out here.
        CreateMap<global::VelraNo.Domain.Entities.PrescribedLaboratory, global::VelraNo.Application.DTOs.Responses.PrescribeLaboratory.PrescribeLaboratoryForResponse>();
        // Related image groups get add, update and read maps.
        CreateMap<global::VelraNo.Application.DTOs.Requests.RelatedImageGroup.AddRelatedImageGroupDto, global::VelraNo.Domain.Entities.RelatedImageGroup>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.RelatedImageGroup.UpdateRelatedImageGroupDto, global::VelraNo.Domain.Entities.RelatedImageGroup>();
        CreateMap<global::VelraNo.Domain.Entities.RelatedImageGroup, global::VelraNo.Application.DTOs.Responses.RelatedImageGroup.GetRelatedImageGroupsResponse>();
        // A second source type, the add-with-group DTO, also maps onto RelatedImageGroup, so a
        // group can be created together with its images.
        CreateMap<global::VelraNo.Application.DTOs.Requests.RelatedImage.AddRelatedImageWithGroupDto, global::VelraNo.Domain.Entities.RelatedImageGroup>();
        // The custom-code add DTO and the read DTO are declared here; the update DTO for the same
        // entity is declared further down.
        CreateMap<global::VelraNo.Application.DTOs.Requests.ServiceDetailCustomNationalCode.AddServiceDetailCustomCodeDto, global::VelraNo.Domain.Entities.ServiceDetailCustomCode>();
        CreateMap<global::VelraNo.Domain.Entities.ServiceDetailCustomCode, global::VelraNo.Application.DTOs.Requests.ServiceDetailCustomNationalCode.GetServiceDetailCustomCodeDto>();
        // Service detail groups get a create map, a list response and a select list here; their
        // update map is declared further down.
        CreateMap<global::VelraNo.Application.DTOs.Requests.ServiceDetailGroup.CreateServiceDetailGroupDto, global::VelraNo.Domain.Entities.ServiceDetailGroup>();
        CreateMap<global::VelraNo.Domain.Entities.ServiceDetailGroup, global::VelraNo.Application.DTOs.Responses.ServiceDetailGroup.GetServiceDetailGroupListResponse>();
        CreateMap<global::VelraNo.Domain.Entities.ServiceDetailGroup, global::VelraNo.Application.DTOs.Requests.ServiceDetailGroup.GetServiceDetailGroupSelectList>();
        // Service detail labels get create, update, read and select-list maps.
        CreateMap<global::VelraNo.Application.DTOs.Requests.ServiceDetailLabelGroups.CreateServiceDetailLabelDto, global::VelraNo.Domain.Entities.ServiceDetailLabel>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.ServiceDetailLabelGroups.UpdateServiceDetailLabelDto, global::VelraNo.Domain.Entities.ServiceDetailLabel>();
        CreateMap<global::VelraNo.Domain.Entities.ServiceDetailLabel, global::VelraNo.Application.DTOs.Requests.ServiceDetailLabelGroups.GetServiceDetailLabelResponse>();
        CreateMap<global::VelraNo.Domain.Entities.ServiceDetailLabel, global::VelraNo.Application.DTOs.Requests.ServiceDetailLabelGroups.GetServiceDetailLabelSelectListResponse>();
        // A service detail is read out as a list item. Its add and edit DTOs come from a Responses
        // namespace but are used as sources into the entity.
        CreateMap<global::VelraNo.Domain.Entities.ServiceDetail, global::VelraNo.Application.DTOs.Responses.ServiceDetail.ServiceDetailsListResponse>();
        CreateMap<global::VelraNo.Application.DTOs.Responses.ServiceDetail.AddServiceDetailDto, global::VelraNo.Domain.Entities.ServiceDetail>();
        CreateMap<global::VelraNo.Application.DTOs.Responses.ServiceDetail.EditServiceDetailDto, global::VelraNo.Domain.Entities.ServiceDetail>();
        // Service detail steps get create, list and select-list maps here; the update map is
        // declared further down.
        CreateMap<global::VelraNo.Application.DTOs.Requests.ServiceDetailSteps.CreateServiceDetailStepDto, global::VelraNo.Domain.Entities.ServiceDetailStep>();
        CreateMap<global::VelraNo.Domain.Entities.ServiceDetailStep, global::VelraNo.Application.DTOs.Responses.ServiceDetailSteps.GetServiceDetailStepsResponse>();
        CreateMap<global::VelraNo.Domain.Entities.ServiceDetailStep, global::VelraNo.Application.DTOs.Responses.ServiceDetailSteps.GetServiceDetailStepSelectListResponse>();
        // Service results get create, update, read and select-list maps.
        CreateMap<global::VelraNo.Application.DTOs.Requests.ServiceResult.CreateServiceResultDto, global::VelraNo.Domain.Entities.ServiceResult>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.ServiceResult.UpdateServiceResultDto, global::VelraNo.Domain.Entities.ServiceResult>();
        CreateMap<global::VelraNo.Domain.Entities.ServiceResult, global::VelraNo.Application.DTOs.Requests.ServiceResult.GetServiceResultDto>();
        CreateMap<global::VelraNo.Domain.Entities.ServiceResult, global::VelraNo.Application.DTOs.Requests.ServiceResult.GetServiceResultSelectListDto>();
        // Sharing a patient archive maps the request onto the entity, and the stored share maps
        // back to a response.
        CreateMap<global::VelraNo.Application.DTOs.Requests.SharedArchive.SharePatientArchiveDto, global::VelraNo.Domain.Entities.SharedPatientArchive>();
        CreateMap<global::VelraNo.Domain.Entities.SharedPatientArchive, global::VelraNo.Application.DTOs.Responses.SharedArchive.GetSharedPatientArchiveResponse>();
        // Shared folders get create, update and read maps. Their users are mapped by the two maps
        // further down.
        CreateMap<global::VelraNo.Application.DTOs.Requests.SharedFolder.CreateSharedFolderDto, global::VelraNo.Domain.Entities.SharedFolder>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.SharedFolder.UpdateSharedFolderDto, global::VelraNo.Domain.Entities.SharedFolder>();
        CreateMap<global::VelraNo.Domain.Entities.SharedFolder, global::VelraNo.Application.DTOs.Responses.SharedFolder.GetSharedFolderDto>();
        // A shared-folder service: its reception's patient, the patient's wallet balance in the reception's center and the room's number.
        CreateMap<global::VelraNo.Domain.Entities.DoneService, global::VelraNo.Application.DTOs.Responses.SharedFolderService.GetSharedFolderServiceDto>()
            .ForMember(d => d.PatientId, o => o.MapFrom(s => s.Reception.PatientId))
            .ForMember(d => d.PatientFullName, o => o.MapFrom(s => s.Reception.Patient.User.FirstName + " " + s.Reception.Patient.User.LastName))
            .ForMember(d => d.PatientBalance, o => o.MapFrom(s => s.Reception.Patient.User.Wallets
                .Where(w => w.ClinicId == s.Reception.ClinicId && w.OfficeId == s.Reception.OfficeId).Sum(w => w.Balance)))
            .ForMember(d => d.ReceptionCustomId, o => o.MapFrom(s => s.Reception.CustomId ?? 0))
            .ForMember(d => d.ServiceName, o => o.MapFrom(s => s.CenterServiceDetail.ServiceDetail.Title))
            .ForMember(d => d.RoomNumber, o => o.MapFrom(s => s.Reception.Room.RoomNumber));
        // Here the sender is a user directly, not a patient or doctor, so the name comes straight
        // from Sender. With FirstName "A" and LastName "B", the result is "A B".
        CreateMap<global::VelraNo.Domain.Entities.OnlineConsultantMessage, global::VelraNo.Application.DTOs.Requests.OnlineConsultant.GetConsultantMessageResponse>()
            .ForMember(d => d.SenderFullName, o => o.MapFrom(s => s.Sender.FirstName + " " + s.Sender.LastName));
        // Both names come through the consultation's reception: the doctor's user gives
        // DoctorFullName and the patient's user gives PatientFullName.
        CreateMap<global::VelraNo.Domain.Entities.OnlineConsultant, global::VelraNo.Application.DTOs.Requests.OnlineConsultant.GetUserConsultantResponse>()
            .ForMember(d => d.DoctorFullName, o => o.MapFrom(s => s.Reception.Doctor.User.FirstName + " " + s.Reception.Doctor.User.LastName))
            .ForMember(d => d.PatientFullName, o => o.MapFrom(s => s.Reception.Patient.User.FirstName + " " + s.Reception.Patient.User.LastName));
        // A supplementary insurance contract is added from its DTO and read back by id. The list
        // response, with the insurer and tariff titles, is mapped by hand further on.
        CreateMap<global::VelraNo.Application.DTOs.Requests.SupplementaryInsuranceContract.AddSupplementaryInsuranceContractDto, global::VelraNo.Domain.Entities.SupplementaryInsurances.SupplementaryInsuranceContract>();
        CreateMap<global::VelraNo.Domain.Entities.SupplementaryInsurances.SupplementaryInsuranceContract, global::VelraNo.Application.DTOs.Responses.SupplementaryInsuranceContract.GetSupplementaryInsuranceContractsByIdResponse>();
        // Each contract service row is mapped from its own DTO. If the contract DTO holds a
        // collection of these, AutoMapper uses this map for its elements.
        CreateMap<global::VelraNo.Application.DTOs.Requests.SupplementaryInsuranceContract.SupplementaryInsuranceContractServiceDto, global::VelraNo.Domain.Entities.SupplementaryInsurances.SupplementaryInsuranceContractService>();
        // The insurer and the tariff are named by their titles.
        CreateMap<global::VelraNo.Domain.Entities.SupplementaryInsurances.SupplementaryInsuranceContract, global::VelraNo.Application.DTOs.Responses.SupplementaryInsuranceContract.GetSupplementaryInsuranceContractsResponse>()
            .ForMember(d => d.SupplementaryInsuranceName, o => o.MapFrom(s => s.SupplementaryInsurance.Title))
            .ForMember(d => d.MainCenterTariffName, o => o.MapFrom(s => s.MainCenterTariff.Title))
            .ForMember(d => d.DiscountPercentForInsurance, o => o.MapFrom(s => s.DiscountPercentForSupplementInsurance));
        // Text laboratory groups get add, update and read maps.
        CreateMap<global::VelraNo.Application.DTOs.Requests.TextLaboratory.AddTextLaboratoryGroupDto, global::VelraNo.Domain.Entities.TextLaboratoryGroup>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.TextLaboratory.UpdateTextLaboratoryGroupDto, global::VelraNo.Domain.Entities.TextLaboratoryGroup>();
        CreateMap<global::VelraNo.Domain.Entities.TextLaboratoryGroup, global::VelraNo.Application.DTOs.Responses.TextLaboratory.TextLaboratoryGroupResponse>();
        // Labels, normal values and values are each mapped both ways with a pair of one-way maps
        // instead of ReverseMap. The effect is the same: a group's nested items can be read and
        // written through the same DTOs.
        CreateMap<global::VelraNo.Application.DTOs.Requests.TextLaboratory.TextLaboratoryGroupLabelDto, global::VelraNo.Domain.Entities.TextLaboratoryLabel>();
        CreateMap<global::VelraNo.Domain.Entities.TextLaboratoryLabel, global::VelraNo.Application.DTOs.Requests.TextLaboratory.TextLaboratoryGroupLabelDto>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.TextLaboratory.TextLaboratoryGroupNormalValueDto, global::VelraNo.Domain.Entities.TextLaboratoryNormalValue>();
        CreateMap<global::VelraNo.Domain.Entities.TextLaboratoryNormalValue, global::VelraNo.Application.DTOs.Requests.TextLaboratory.TextLaboratoryGroupNormalValueDto>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.TextLaboratory.TextLaboratoryGroupValueDto, global::VelraNo.Domain.Entities.TextLaboratoryValue>();
        CreateMap<global::VelraNo.Domain.Entities.TextLaboratoryValue, global::VelraNo.Application.DTOs.Requests.TextLaboratory.TextLaboratoryGroupValueDto>();
        // The DTO carries the image as base64 text and the entity stores bytes. For example,
        // "AQID" becomes the bytes 1, 2, 3. Text that is not valid base64 makes
        // Convert.FromBase64String throw, and the mapping fails.
        CreateMap<global::VelraNo.Application.DTOs.Requests.VisitImageTemplate.AddVisitImageTemplateDto, global::VelraNo.Domain.Entities.VisitImageTemplate>()
            .ForMember(d => d.Image, o => o.MapFrom(s => Convert.FromBase64String(s.Image)));
        // The update DTO decodes its base64 image in the same way as the add map above.
        CreateMap<global::VelraNo.Application.DTOs.Requests.VisitImageTemplate.UpdateVisitImageTemplateDto, global::VelraNo.Domain.Entities.VisitImageTemplate>()
            .ForMember(d => d.Image, o => o.MapFrom(s => Convert.FromBase64String(s.Image)));
        // A stored image of null gives a null string. Without the check, Convert.ToBase64String
        // would throw on null. Bytes 1, 2, 3 become "AQID".
        CreateMap<global::VelraNo.Domain.Entities.VisitImageTemplate, global::VelraNo.Application.DTOs.Responses.VisitImageTemplate.VisitImageTemplateForResponse>()
            .ForMember(d => d.Image, o => o.MapFrom(s => s.Image == null ? null : Convert.ToBase64String(s.Image)));
        // Visit notes are read out by name matching and added from a note item DTO.
        CreateMap<global::VelraNo.Domain.Entities.VisitNote, global::VelraNo.Application.DTOs.Responses.VisitNote.VisitNoteForResponse>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.VisitNote.AddVisitNoteItemDto, global::VelraNo.Domain.Entities.VisitNote>();
        // Visit note templates can come from an add DTO, an update DTO or an Excel-import DTO. All
        // three fill the same entity by name.
        CreateMap<global::VelraNo.Application.DTOs.Requests.VisitNote.AddVisitNoteTemplateDto, global::VelraNo.Domain.Entities.VisitNoteTemplate>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.VisitNote.UpdateVisitNoteTemplateDto, global::VelraNo.Domain.Entities.VisitNoteTemplate>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.VisitNote.AddFromExcelVisitNoteTemplateDto, global::VelraNo.Domain.Entities.VisitNoteTemplate>();
        // The visit note setting's DTO and entity names are spelled VisitNotSetting, and the maps
        // must use those exact names to bind.
        CreateMap<global::VelraNo.Application.DTOs.Requests.VisitNote.UpdateVisitNotSettingDto, global::VelraNo.Domain.Entities.VisitNoteSetting>();
        CreateMap<global::VelraNo.Domain.Entities.VisitNoteTemplate, global::VelraNo.Application.DTOs.Responses.VisitNote.VisitNoteTemplateForResponse>();
        CreateMap<global::VelraNo.Domain.Entities.VisitNoteSetting, global::VelraNo.Application.DTOs.Responses.VisitNote.VisitNotSettingForResponse>();
        // Vital signs get add and update maps. The read map adds the recording doctor's full name.
        CreateMap<global::VelraNo.Application.DTOs.Requests.VitalSign.AddVitalSignDto, global::VelraNo.Domain.Entities.VitalSign>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.VitalSign.UpdateVitalSignDto, global::VelraNo.Domain.Entities.VitalSign>();
        // The doctor's full name comes from the doctor's linked user. With FirstName "A" and
        // LastName "B", the result is "A B".
        CreateMap<global::VelraNo.Domain.Entities.VitalSign, global::VelraNo.Application.DTOs.Responses.VitalSign.VitalSignForResponse>()
            .ForMember(d => d.DoctorFullName, o => o.MapFrom(s => s.Doctor.User.FirstName + " " + s.Doctor.User.LastName));
        // These are the update maps for custom codes, service detail groups, steps and
        // supplementary contracts, whose create and read maps appear earlier.
        CreateMap<global::VelraNo.Application.DTOs.Requests.ServiceDetailCustomNationalCode.UpdateServiceDetailCustomCodeDto, global::VelraNo.Domain.Entities.ServiceDetailCustomCode>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.ServiceDetailGroup.UpdateServiceDetailGroupDto, global::VelraNo.Domain.Entities.ServiceDetailGroup>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.ServiceDetailSteps.UpdateServiceDetailStepDto, global::VelraNo.Domain.Entities.ServiceDetailStep>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.SupplementaryInsuranceContract.UpdateSupplementaryInsuranceContractDto, global::VelraNo.Domain.Entities.SupplementaryInsurances.SupplementaryInsuranceContract>();
        // CenterServiceDetail is filled from three DTOs in this profile: this update DTO, the
        // insurance contract service DTO and the add DTO. A change to the entity's member names
        // affects all three.
        CreateMap<global::VelraNo.Application.DTOs.Requests.CenterService.UpdateCenterServiceDto, global::VelraNo.Domain.Entities.CenterService.CenterServiceDetail>();
        // Prescribe-group drugs and para-clinics are read out. The para-clinic entity feeds two
        // response types, named Tamin and Salamat, from the same source.
        CreateMap<global::VelraNo.Domain.Entities.DoctorReasonForReference.PrescribeGroupDrug, global::VelraNo.Application.DTOs.Requests.ReasonForReference.PrescribeGroupDrugResponse>();
        CreateMap<global::VelraNo.Domain.Entities.DoctorReasonForReference.PrescribeGroupParaClinic, global::VelraNo.Application.DTOs.Responses.ReasonForReference.PrescribeGroupTaminParaclinicResponse>();
        CreateMap<global::VelraNo.Domain.Entities.DoctorReasonForReference.PrescribeGroupParaClinic, global::VelraNo.Application.DTOs.Responses.ReasonForReference.PrescribeGroupSalamatParaclinicResponse>();
        // A group's drugs and para-clinics are added by their own services, not mapped.
        CreateMap<global::VelraNo.Application.DTOs.Requests.PrescribeGroup.CreatePrescribeGroupDto, global::VelraNo.Domain.PrescribeGroup>()
            .ForMember(d => d.Drugs, o => o.Ignore());
        // Unlike the create map, nothing is ignored here. Every member matched by name is set,
        // including a collection if the update DTO has one with the same name.
        CreateMap<global::VelraNo.Application.DTOs.Requests.PrescribeGroup.UpdatePrescribeGroupDto, global::VelraNo.Domain.PrescribeGroup>();
        // This PrescribeGroup type sits directly in the Domain namespace, not under Entities, and
        // the full name must match that.
        CreateMap<global::VelraNo.Domain.PrescribeGroup, global::VelraNo.Application.DTOs.Responses.PrescribeGroup.GetPrescribeGroupResponse>();
        // A center tariff has both a single and a list response.
        CreateMap<global::VelraNo.Domain.Entities.CenterService.CenterTariff, global::VelraNo.Application.DTOs.Responses.CenterTariff.CenterTariffResponse>();
        CreateMap<global::VelraNo.Domain.Entities.CenterService.CenterTariff, global::VelraNo.Application.DTOs.Responses.CenterTariff.CenterTariffListResponse>();
        // Para-clinic reports get add and update maps. The read map fills three names from related
        // users.
        CreateMap<global::VelraNo.Application.DTOs.Requests.ParaClinicReport.AddParaClinicReportDto, global::VelraNo.Domain.Entities.ParaClinicReport>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.ParaClinicReport.UpdateParaClinicReportDto, global::VelraNo.Domain.Entities.ParaClinicReport>();
        // The creator is a user directly. The patient and doctor are reached through the report's
        // done service and its reception. With patient names "A" and "B", PatientFullName is "A
        // B".
        CreateMap<global::VelraNo.Domain.Entities.ParaClinicReport, global::VelraNo.Application.DTOs.Responses.ParaClinicReport.GetParaClinicReportResponse>()
            .ForMember(d => d.CreatorFullName, o => o.MapFrom(s => s.Creator.FirstName + " " + s.Creator.LastName))
            .ForMember(d => d.PatientFullName, o => o.MapFrom(s => s.DoneService.Reception.Patient.User.FirstName + " " + s.DoneService.Reception.Patient.User.LastName))
            .ForMember(d => d.DoctorFullName, o => o.MapFrom(s => s.DoneService.Reception.Doctor.User.FirstName + " " + s.DoneService.Reception.Doctor.User.LastName));
        // This gives one row per done service waiting for a report. The reception supplies the
        // date, patient and doctor, and the center service supplies the title. ParaClinicReportId
        // casts each id to int? before FirstOrDefault, so a service with no report gives null
        // rather than 0. With reports 7 and 9 in the collection's order, it gives 7, since no
        // order is applied.
        CreateMap<global::VelraNo.Domain.Entities.DoneService, global::VelraNo.Application.DTOs.Responses.CenterParaClinicReportSetting.GetWaitingForReportPatientsResponse>()
            .ForMember(d => d.ReceptionDate, o => o.MapFrom(s => s.Reception.ReceptionDate))
            .ForMember(d => d.PatientId, o => o.MapFrom(s => s.Reception.PatientId))
            .ForMember(d => d.PatientFullName, o => o.MapFrom(s => s.Reception.Patient.User.FirstName + " " + s.Reception.Patient.User.LastName))
            .ForMember(d => d.DoctorFullName, o => o.MapFrom(s => s.Reception.Doctor.User.FirstName + " " + s.Reception.Doctor.User.LastName))
            .ForMember(d => d.ServiceTitle, o => o.MapFrom(s => s.CenterServiceDetail.ServiceDetail.Title))
            .ForMember(d => d.ParaClinicReportId, o => o.MapFrom(s => s.ParaClinicReports.Select(p => (int?)p.Id).FirstOrDefault()));
        // An insurance contract is added from its DTO. Each contract service DTO becomes a
        // CenterServiceDetail, and tooth rows get their own map.
        CreateMap<global::VelraNo.Application.DTOs.Requests.InsuranceContract.AddInsuranceContractDto, global::VelraNo.Domain.Entities.CenterService.InsuranceContract>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.InsuranceContract.InsuranceContractServiceDto, global::VelraNo.Domain.Entities.CenterService.CenterServiceDetail>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.CenterService.CenterServiceDetailTeethDto, global::VelraNo.Domain.Entities.CenterService.CenterServiceDetailTeeth>();
        // The contract and its service rows map to their responses by name. If the contract
        // response holds service rows, the second map converts them.
        CreateMap<global::VelraNo.Domain.Entities.CenterService.InsuranceContract, global::VelraNo.Application.DTOs.Responses.InsuranceContract.InsuranceContractResponse>();
        CreateMap<global::VelraNo.Domain.Entities.CenterService.CenterServiceDetail, global::VelraNo.Application.DTOs.Responses.InsuranceContract.InsuranceContractServiceResponse>();
        // ContractTypeName is the text that EnumExtensions.GetDisplayName returns for the
        // contract's ContractType. All other members are matched by name.
        CreateMap<global::VelraNo.Domain.Entities.CenterService.InsuranceContract, global::VelraNo.Application.DTOs.Responses.InsuranceContract.GetInsuranceContractsResponseDto>()
            .ForMember(d => d.ContractTypeName, o => o.MapFrom(s => global::VelraNo.Application.Extensions.EnumExtensions.GetDisplayName(s.ContractType)));
        // The reception response for a contract is filled by name matching only.
        CreateMap<global::VelraNo.Domain.Entities.CenterService.InsuranceContract, global::VelraNo.Application.DTOs.Responses.InsuranceContract.GetInsuranceContractForReceptionResponse>();
        // Gallery images get add, update and read maps.
        CreateMap<global::VelraNo.Application.DTOs.Requests.Gallery.AddGalleryImageDto, global::VelraNo.Domain.Entities.Gallery>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.Gallery.UpdateGalleryDto, global::VelraNo.Domain.Entities.Gallery>();
        CreateMap<global::VelraNo.Domain.Entities.Gallery, global::VelraNo.Application.DTOs.Responses.Gallery.GalleryForResponse>();
        // Creating a contact group is one-way. The plain group DTO maps both ways through
        // ReverseMap.
        CreateMap<global::VelraNo.Application.DTOs.Requests.Contact.CreateContactGroupDto, global::VelraNo.Domain.Entities.Contact.ContactGroup>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.Contact.ContactGroupDto, global::VelraNo.Domain.Entities.Contact.ContactGroup>().ReverseMap();
        // Contacts are created and edited from separate DTOs and read back as ContactDto.
        CreateMap<global::VelraNo.Application.DTOs.Requests.Contact.CreateContactDto, global::VelraNo.Domain.Entities.Contact.Contact>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.Contact.EditContactDto, global::VelraNo.Domain.Entities.Contact.Contact>();
        CreateMap<global::VelraNo.Domain.Entities.Contact.Contact, global::VelraNo.Application.DTOs.Requests.Contact.ContactDto>();
        // Clinic and office list items are mapped by name, while the detailed office response
        // converts the logo below.
        CreateMap<global::VelraNo.Domain.Entities.RecentlyAdded.Clinic, global::VelraNo.Application.DTOs.Responses.Clinic.ClinicListForResponse>();
        CreateMap<global::VelraNo.Domain.Entities.RecentlyAdded.Office, global::VelraNo.Application.DTOs.Responses.Office.OfficeListForResponse>();
        // A null logo gives a null string; otherwise the logo's bytes become base64 text. For
        // example, bytes 1, 2, 3 become "AQID".
        CreateMap<global::VelraNo.Domain.Entities.RecentlyAdded.Office, global::VelraNo.Application.DTOs.Responses.Office.OfficeForResponse>()
            .ForMember(d => d.Logo, o => o.MapFrom(s => s.Logo == null ? null : Convert.ToBase64String(s.Logo)));
        // A reason for reference is created from its DTO by name.
        CreateMap<global::VelraNo.Application.DTOs.Requests.ReasonForReference.ReasonForReferenceDto, global::VelraNo.Domain.Entities.ReasonForReference>();
        // The Tamin and Salamat repository entities are read out to their DTOs with no hand-set
        // members.
        CreateMap<global::VelraNo.Domain.Entities.TaminParaClinicRepository, global::VelraNo.Application.DTOs.Requests.DoctorReasonForReference.TaminParaClinicRepoDto>();
        CreateMap<global::VelraNo.Domain.Entities.SalamatParaClinicRepository, global::VelraNo.Application.DTOs.Requests.DoctorReasonForReference.SalamatParaClinicRepoDto>();
        CreateMap<global::VelraNo.Domain.Entities.SalamatDrugsRepository, global::VelraNo.Application.DTOs.Requests.DoctorReasonForReference.SalamatDrugRepoDto>();
        // This is a DTO-to-DTO map with no entity involved: a calculated contract service row is
        // copied into its Excel export shape by name.
        CreateMap<global::VelraNo.Application.DTOs.Responses.InsuranceContract.CalculateInsuranceContractServiceResponse, global::VelraNo.Application.DTOs.Responses.InsuranceContract.CalculateInsuranceContractServiceResponseExportToExcel>();
        // A work-list service row is created from its DTO. The nested response below takes its
        // values from the linked service detail instead.
        CreateMap<global::VelraNo.Application.DTOs.Requests.CustomLabWorkLists.CustomWorkListServiceDetailDto, global::VelraNo.Domain.Entities.CustomWorkListService>();
        // Id and Title are taken from the linked ServiceDetail. Without these lines, Id would
        // match the link row's own Id by name. A row with Id 5 pointing to service detail 12
        // reports 12.
        CreateMap<global::VelraNo.Domain.Entities.CustomWorkListService, global::VelraNo.Application.DTOs.Requests.CustomLabWorkLists.GetCustomLabWorkListByIdResponseDto.ServiceDetailsDto>()
            .ForMember(u => u.Id, opt => opt.MapFrom(s => s.ServiceDetail.Id))
            .ForMember(u => u.Title, opt => opt.MapFrom(s => s.ServiceDetail.Title));
        // Folder users are added from their DTO. In the response, Name is the assistant's first
        // and last name joined by a space.
        CreateMap<global::VelraNo.Application.DTOs.Requests.SharedFolder.SharedFolderUserDto, global::VelraNo.Domain.Entities.SharedFolderUser>();
        CreateMap<global::VelraNo.Domain.Entities.SharedFolderUser, global::VelraNo.Application.DTOs.Responses.SharedFolder.SharedFolderUserResponse>()
            .ForMember(d => d.Name, o => o.MapFrom(s => s.Assistant.FirstName + " " + s.Assistant.LastName));
        // This is the add path for CenterServiceDetail; the update path was declared earlier.
        CreateMap<global::VelraNo.Application.DTOs.Requests.CenterService.AddCenterServiceDto, global::VelraNo.Domain.Entities.CenterService.CenterServiceDetail>();
        // Rooms get create and update maps. In the read map, DepartmentName is the department's
        // Title.
        CreateMap<global::VelraNo.Application.DTOs.Requests.Room.CreateRoomDto, global::VelraNo.Domain.Entities.Room>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.Room.UpdateRoomDto, global::VelraNo.Domain.Entities.Room>();
        CreateMap<global::VelraNo.Domain.Entities.Room, global::VelraNo.Application.DTOs.Responses.Room.GetRoomResponse>()
            .ForMember(d => d.DepartmentName, o => o.MapFrom(s => s.Department.Title));
        // The organization tree and each node type get their own map. If a node holds a collection
        // of the next level's node type, AutoMapper converts it with these maps. Office and Clinic
        // already map to other DTOs, and the node types are new destinations, so nothing clashes.
        CreateMap<global::VelraNo.Domain.Entities.RecentlyAdded.Organization, global::VelraNo.Application.DTOs.Responses.Organiaztion.OrganizationTreeResponse>();
        CreateMap<global::VelraNo.Domain.Entities.RecentlyAdded.State, global::VelraNo.Application.DTOs.Responses.Organiaztion.OrganizationTreeResponse.StateNode>();
        CreateMap<global::VelraNo.Domain.Entities.RecentlyAdded.City, global::VelraNo.Application.DTOs.Responses.Organiaztion.OrganizationTreeResponse.CityNode>();
        CreateMap<global::VelraNo.Domain.Entities.RecentlyAdded.Office, global::VelraNo.Application.DTOs.Responses.Organiaztion.OrganizationTreeResponse.OfficeNode>();
        CreateMap<global::VelraNo.Domain.Entities.RecentlyAdded.Clinic, global::VelraNo.Application.DTOs.Responses.Organiaztion.OrganizationTreeResponse.ClinicNode>();
        CreateMap<global::VelraNo.Domain.Entities.Departments.Department, global::VelraNo.Application.DTOs.Responses.Organiaztion.OrganizationTreeResponse.DepartmentNode>();

        // Holidays, lab kits, the municipality report setting and hot keys. A hot key is stored as
        // its key codes joined by "+" ("17+65") and read back into its one or two keys.
        CreateMap<global::VelraNo.Application.DTOs.Requests.Holiday.AddHolidayDto, global::VelraNo.Domain.Entities.Holiday>();
        // Holidays and lab kits follow the same pattern: input DTOs map into the entity, and the
        // entity maps to each read shape.
        CreateMap<global::VelraNo.Application.DTOs.Requests.Holiday.UpdateHolidayDto, global::VelraNo.Domain.Entities.Holiday>();
        CreateMap<global::VelraNo.Domain.Entities.Holiday, global::VelraNo.Application.DTOs.Responses.Holiday.GetHolidayResponse>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.LabKit.CreateLabKitRequest, global::VelraNo.Domain.Entities.LabKit>();
        CreateMap<global::VelraNo.Application.DTOs.Requests.LabKit.UpdateLabKitRequest, global::VelraNo.Domain.Entities.LabKit>();
        // A lab kit maps to three read shapes: by id, list and select list.
        CreateMap<global::VelraNo.Domain.Entities.LabKit, global::VelraNo.Application.DTOs.Requests.LabKit.GetLabKitByIdResponse>();
        CreateMap<global::VelraNo.Domain.Entities.LabKit, global::VelraNo.Application.DTOs.Requests.LabKit.GetLabKitResponse>();
        CreateMap<global::VelraNo.Domain.Entities.LabKit, global::VelraNo.Application.DTOs.Requests.LabKit.GetLabKitSelectList>();
        // The municipality report setting maps both ways through a single ReverseMap.
        CreateMap<global::VelraNo.Application.DTOs.Requests.MunicipalityReportSetting.MunicipalityReportSettingDto, global::VelraNo.Domain.Entities.MunicipalityReportSetting>().ReverseMap();
        // The hot key DTO and entity map both ways. If a member is a HotKeyValue on one side and a
        // string on the other, AutoMapper uses the two converters below for it.
        CreateMap<global::VelraNo.Application.DTOs.Requests.HotKey.HotKeyDto, global::VelraNo.Domain.Entities.RecentlyAdded.HotKey>().ReverseMap();
        // A null value gives a null string; otherwise the string is whatever FinalKey returns.
        CreateMap<global::VelraNo.Application.DTOs.Requests.HotKey.HotKeyValue, string>().ConvertUsing((s, _) => s == null ? null : s.FinalKey);
        // Null or empty text gives a null value. Otherwise the text is split on '+'. "17+65" gives
        // Key1 17 and Key2 65, while "17" gives Key1 17 and Key2 null. Any part after the second
        // is ignored. A part that is not a number, such as the empty part in "+65", makes
        // int.Parse throw.
        CreateMap<string, global::VelraNo.Application.DTOs.Requests.HotKey.HotKeyValue>().ConvertUsing((s, _) => string.IsNullOrEmpty(s) ? null : new global::VelraNo.Application.DTOs.Requests.HotKey.HotKeyValue
        {
            // Casting an int to the enum does not check that the value is defined, so any parsed
            // number is kept as it is.
            Key1 = (global::VelraNo.Shared.AppEnums.KeyBoardKeys.Keys)int.Parse(s.Split('+')[0]),
            Key2 = s.Contains('+') ? (global::VelraNo.Shared.AppEnums.KeyBoardKeys.Keys)int.Parse(s.Split('+')[1]) : null
        });
    }
}
