/*
 * Declares AutoMapper maps for receptions and their money side: reception requests and lab-facing
 * responses, bank and wallet transactions, center service materials, reception and service groups,
 * payment types, card devices, coupon settings and rental devices. It also maps the installment
 * models exchanged with the accounting server. Setting requests map one way into entities,
 * responses map one way out, and some Excel rows are built from already mapped responses.
 */
using AutoMapper;
using VelraNo.Application.DTOs.Requests.CouponSettings;
using VelraNo.Application.DTOs.Requests.LaboratoryReport;
using VelraNo.Application.DTOs.Requests.PaymentType;
using VelraNo.Application.DTOs.Requests.PosDevice;
using VelraNo.Application.DTOs.Requests.Reception;
using VelraNo.Application.DTOs.Requests.ReceptionFinancialConfirmations;
using VelraNo.Application.DTOs.Requests.ReceptionGroup;
using VelraNo.Application.DTOs.Requests.ReceptionResult;
using VelraNo.Application.DTOs.Requests.ReceptionServiceGroup;
using VelraNo.Application.DTOs.Requests.ReceptionServiceGroupService;
using VelraNo.Application.DTOs.Responses.BankTransaction;
using VelraNo.Application.DTOs.Responses.Doctor;
using VelraNo.Application.DTOs.Responses.PatientRentalDevice;
using VelraNo.Application.DTOs.Responses.Reception;
using VelraNo.Application.DTOs.Requests.Wallet;
using VelraNo.Application.DTOs.Requests.Installment;
using VelraNo.Application.DTOs.Responses.Installment;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.CustomerClub;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Application.Mapping;

/// <summary>
/// The maps of the reception, bank transaction, reception group, payment type, card device and
/// coupon setting services; members are matched by name unless a ForMember says otherwise.
/// </summary>
public class ReceptionMappingProfile : Profile
{
    public ReceptionMappingProfile()
    {
        // A reception request is copied onto Reception purely by member name.
        CreateMap<ReceptionDto, Reception>();

        // Lab waiting list: the patient and doctor full names are first name, a space and last
        // name from each person's User. The patient's national code comes from the same User.
        CreateMap<Reception, GetPatientWaitingForLabReportResponse>()
            .ForMember(d => d.PatientFullName, o => o.MapFrom(s => s.Patient.User.FirstName + " " + s.Patient.User.LastName))
            .ForMember(d => d.PatientNationalCode, o => o.MapFrom(s => s.Patient.User.NationalCode))
            .ForMember(d => d.DoctorFullName, o => o.MapFrom(s => s.Doctor.User.FirstName + " " + s.Doctor.User.LastName));
        // Balance is PayAble - Paid, so a reception is paid when nothing is left owing; its results
        // have come over from the lab once any of its services carries one.
        CreateMap<Reception, ReceptionResultForLabDto>()
            .ForMember(d => d.IsPaid, o => o.MapFrom(s => s.Balance <= 0))
            .ForMember(d => d.IsLabTransfer, o => o.MapFrom(s => s.DoneServices.Any(x => x.NumericResult != null || x.ResultText != null)))
            .ForMember(d => d.Info, o => o.Ignore())
            .ForMember(d => d.Groups, o => o.Ignore());


        // BankName is read from the linked Bank. The export row in the next map is then built from
        // this response rather than from the entity.
        CreateMap<BankTransaction, GetBankTransactionListResponse>()
            .ForMember(d => d.BankName, o => o.MapFrom(s => s.Bank.Name));
        CreateMap<GetBankTransactionListResponse, GetBankTransactionListExportToExcelResponse>();

        // The select-list title comes from the linked ServiceDetail.
        CreateMap<CenterServiceDetail, GetReceptionServiceGroupServiceSelectListDto>()
            .ForMember(d => d.Title, o => o.MapFrom(s => s.ServiceDetail.Title));
        // A center service material holds a MaterialInsuranceAmount, which pairs a material with
        // an insurance. The material id, material name and insurance name are all read through
        // that pair.
        CreateMap<CenterServiceMaterial, GetCenterServiceMaterialResponse>()
            .ForMember(d => d.MaterialId, o => o.MapFrom(s => s.MaterialInsuranceAmount.MaterialId))
            .ForMember(d => d.Name, o => o.MapFrom(s => s.MaterialInsuranceAmount.Material.Name))
            .ForMember(d => d.InsuranceName, o => o.MapFrom(s => s.MaterialInsuranceAmount.Insurance.Name));
        // Built straight from a MaterialInsuranceAmount, the same response takes MaterialId by
        // name. Name needs a rule only because the material's name sits on Material.
        CreateMap<MaterialInsuranceAmount, GetCenterServiceMaterialResponse>()
            .ForMember(d => d.Name, o => o.MapFrom(s => s.Material.Name));

        // UserFullName goes through the wallet to its owner: Wallet.User's first name, a space,
        // then last name.
        CreateMap<WalletTransaction, GetWalletTransactionDto>()
            .ForMember(d => d.BankName, o => o.MapFrom(s => s.Bank.Name))
            .ForMember(d => d.UserFullName, o => o.MapFrom(s => s.Wallet.User.FirstName + " " + s.Wallet.User.LastName));

        CreateMap<ReceptionFinancialConfirmation, GetReceptionFinancialConfirmationDetailResponse>();

        // The settings' requests; the services that keep a center set it after the map.
        CreateMap<CreateReceptionGroupDto, ReceptionGroup>();
        CreateMap<UpdateReceptionGroupDto, ReceptionGroup>();
        CreateMap<CreateReceptionServiceGroupDto, ReceptionServiceGroup>();
        CreateMap<UpdateReceptionServiceGroupDto, ReceptionServiceGroup>();
        CreateMap<CreatePaymentTypeDto, PaymentType>();
        CreateMap<UpdatePaymentTypeDto, PaymentType>();
        CreateMap<AddPosDeviceDto, PosDevice>();
        CreateMap<UpdatePosDeviceDto, PosDevice>();
        CreateMap<CreateCouponSettingRequest, CouponSetting>();
        CreateMap<UpdateCouponSettingRequest, CouponSetting>();
        CreateMap<CouponSetting, GetCouponSettingByIdResponse>();

        // Rental device rows reach the patient through the reception, using Reception.Patient.User
        // for the full name; DeviceName is the rented device's Name.
        CreateMap<ReceptionRentalDevice, GetPatientRentalDeviceResponse>()
            .ForMember(d => d.PatientFullName, o => o.MapFrom(s => s.Reception.Patient.User.FirstName + " " + s.Reception.Patient.User.LastName))
            .ForMember(d => d.DeviceName, o => o.MapFrom(s => s.RentalDevice.Name));

        // The installments (InstallmentService), kept by the accounting server.
        CreateMap<UpdateInstallmentDto, AccountingUpdateInstallmentModel.Request>();
        // Installment parts get their own map so that the parts nested in the request are
        // converted element by element.
        CreateMap<UpdateInstallmentDto.InstallmentPartDto, AccountingUpdateInstallmentModel.Part>();
        CreateMap<GetInstallmentParams, AccountingGetInstallmentModel.Request>();
        // The accounting server's response and its parts come back into the application's
        // installment responses by member name.
        CreateMap<AccountingGetInstallmentModel.Response, GetInstallmentResponse>();
        CreateMap<AccountingGetInstallmentModel.Part, GetInstallmentPartResponse>();
    }
}
