/*
 * Builds the printable receipt for one reception of the current center. GetPrintInfoById runs one
 * projected query through the reception repository, scoped by the center id from centerService. It
 * then copies the flat result into a GetReceptionReceiptDto: a header with patient, doctor,
 * insurance and money fields, plus the per-service lines. No tracked entity is loaded and nothing
 * is written back, so PrintCount is only reported here, never incremented. Of the constructor's
 * dependencies, only receptionRepository and centerService are used in this method.
 */
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Repository;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Dental;
using VelraNo.Application.DTOs.Requests.Reception;
using VelraNo.Application.DTOs.Responses.Reception;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Accounting;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.SupplementaryInsurances;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public partial class ReceptionService(
    IReceptionRepository receptionRepository,
    IWaitingVisitRepository waitingVisitRepository,
    ICenterService centerService,
    VelraNo.Persistence.DataContext.ApplicationDbContext context,
    ICenterSettingService centerSettingService,
    IUnitOfWork unitOfWork,
    AutoMapper.IMapper mapper,
    Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor,
    ICustomIdService customIdService,
    IAlbenorLogService logService,
    IAssistantDepartmentService assistantDepartmentService,
    IDoctorDepartmentService doctorDepartmentService,
    IReceptionAccountDocumentService accountDocumentService,
    IBankTransactionService bankTransactionService,
    IWalletService walletService,
    IPatientRepository patientRepository,
    LicenseManager.Services.Services.ISmsService smsService,
    Microsoft.Extensions.Options.IOptions<VelraNo.Shared.Common.AppConfiguration> siteSettings,
    ICenterServiceDetailService centerServiceDetailService,
    IAutoAddDoctorCenterServiceRepository autoAddDoctorCenterServiceRepository,
    IDocumentService documentService,
    IServiceDetailSettingRepository serviceDetailSettingRepository) : IReceptionService, IScopedDependency
{
    /// <summary>
    /// GetService only controls whether each line carries its service id and parent service id. A
    /// null value behaves like false, and both leave those two fields null.
    /// </summary>
    public async Task<GetReceptionReceiptDto> GetPrintInfoById(int id, bool? GetService)
    {
        // Projecting into an anonymous type lets EF Core translate everything, including the
        // DoneServices and UsedMaterials sub-collections and the insurance share sum, into SQL.
        // Only the listed columns are read, and no Include calls are needed. Passing the current
        // center id keeps a reception of another center from being found by id alone.
        // FirstOrDefaultAsync yields null when nothing matches rather than throwing. The
        // GetService test is evaluated once per call and used as a constant inside the query.
        var reception = await receptionRepository.GetQueryById(id, centerService.GetCenterId())
            .Select(r => new
            {
                r.ReceptionDate,
                r.CreateDate,
                CustomId = r.CustomId,
                PatientFirstName = r.Patient.User.FirstName,
                PatientLastName = r.Patient.User.LastName,
                PatientNationalCode = r.Patient.User.NationalCode,
                PatientWeight = r.Patient.Weight,
                PatientSmsPhone = r.Patient.SmsPhone,
                PatientBirthDate = r.Patient.User.BirthDate,
                InsuranceName = r.Insurance.Name,
                DoctorFirstName = r.Doctor.User.FirstName,
                DoctorLastName = r.Doctor.User.LastName,
                AssistantFullName = r.Assistant.FirstName + " " + r.Assistant.LastName,
                ExternalDoctorFullName = r.ExternalDoctor.FirstName + " " + r.ExternalDoctor.LastName,
                r.PayAble,
                r.Paid,
                r.Balance,
                r.Comment,
                r.CenterDiscount,
                r.ServiceDiscount,
                InsuranceContractName = r.InsuranceContract.Title,
                DepartmentName = r.Department.Title,
                DepartmentType = r.Department.Type,
                DepartmentId = r.DepartmentId,
                r.DoctorDiscount,
                r.InsuranceContractDiscount,
                r.InsuranceShare,
                RoomName = r.Room.Name,
                r.SupplementInsuranceContractDiscount,
                SupplementInsuranceName = r.SupplementaryInsurance.Title,
                r.SupplemetInuranceShareAmount,
                TotalInsuranceShareAmount = r.DoneServices.Sum(x => x.InsuranceShareAmount),
                r.UsedMaterialCost,
                CreatorFirstName = r.Creator.FirstName,
                CreatorLastName = r.Creator.LastName,
                r.TaminTrackingCode,
                SalamatTrackingCode = r.SalamatTrackingCode,
                QueueNumber =
                    r.WaitingVisits.Select(x => x.QueueNumber),
                PrintCount = r.PrintCount,
                DoneServices = r.DoneServices
                    .Select(ds => new GetReceptionReceiptDto.ListDto
                    {
                        ServiceName = ds.CenterServiceDetail.ServiceDetail.Title,
                        Count = ds.Count,
                        ServiceCost = ds.ServiceCost,
                        ToothLocation = ds.ToothLocation,
                        ToothNumber = ds.ToothNumber,
                        ParentServiceDetailId = GetService.HasValue && GetService.Value
                            ? ds.CenterServiceDetail.ServiceDetail.ParentId
                            : null,
                        ServiceId = GetService.HasValue && GetService.Value
                            ? (int?)ds.CenterServiceDetail.ServiceDetailId
                            : null,
                        UsedMaterials = ds.UsedMaterials.Select(u => new ReceptionMaterialForResponse
                        {
                            Count = u.Count,
                            MaterialId = u.MaterialInsuranceAmount.MaterialId,
                            InsuranceName = u.MaterialInsuranceAmount.Insurance.Name,
                            MaterialName = u.MaterialInsuranceAmount.Material.Name,
                            Price = u.MaterialCost,
                            MaterialGroupName = u.MaterialInsuranceAmount.Material.MaterialGroup.Title,
                            MaterialInsuranceAmountId = u.MaterialInsuranceAmountId,
                            MaterialGroupId = u.MaterialInsuranceAmount.Material.MaterialGroupId
                        })
                    }),
            })
            .FirstOrDefaultAsync();

        // A missing or foreign-center reception ends the request with a BadRequestException, so
        // every line below can assume the projection exists.
        if (reception == null) throw new BadRequestException("اطلاعات پذیرش یافت نشد");

        // Field mapping happens in memory from the already materialized projection. Name joins are
        // plain C# concatenation: with both doctor names null, DoctorFullName becomes a single
        // space rather than null. ReceptionId falls back to 0 when CustomId is null, while
        // CustomId itself stays nullable. For example, a reception with no custom id gives
        // ReceptionId 0 and CustomId null. TotalServiceCost sums the ServiceCost of the same
        // DoneServices lines that go into List, so the header total matches the printed lines. It
        // sums ServiceCost as stored and does not multiply by Count: two lines of 100 and 250 give
        // 350. TrackingCode prefers the Tamin code and uses the Salamat code only when the Tamin
        // one is null. QueueNumbers holds every queue number of the reception's waiting visits,
        // which may be none. The birth date goes through the ToJalaliDate extension before it
        // reaches the receipt.
        var receipt = new GetReceptionReceiptDto
        {
            Info = new GetReceptionReceiptDto.InfoDto
            {
                CreateDate = reception.CreateDate,
                ReceptionDate = reception.ReceptionDate,
                InsuranceContractName = reception.InsuranceContractName,
                ReceptionId = reception.CustomId ?? 0,
                AssistantFullName = reception.AssistantFullName,
                ExternalDoctorFullName = reception.ExternalDoctorFullName,
                Balance = reception.Balance,
                Comment = reception.Comment,
                InsuranceName = reception.InsuranceName,
                DoctorFullName = reception.DoctorFirstName + " " + reception.DoctorLastName,
                TotalServiceCost = reception.DoneServices.Sum(x => x.ServiceCost),
                Payable = reception.PayAble,
                Paid = reception.Paid,
                CenterDiscount = reception.CenterDiscount,
                ServiceDiscount = reception.ServiceDiscount,
                CustomId = reception.CustomId,
                DepartmentName = reception.DepartmentName,
                DepartmentId = reception.DepartmentId,
                DepartmentType = reception.DepartmentType,
                DoctorDiscount = reception.DoctorDiscount,
                InsuranceContractDiscount = reception.InsuranceContractDiscount,
                InsuranceShare = reception.InsuranceShare,
                RoomName = reception.RoomName,
                SupplementInsuranceContractDiscount = reception.SupplementInsuranceContractDiscount,
                SupplementInsuranceName = reception.SupplementInsuranceName,
                SupplemetInuranceShareAmount = reception.SupplemetInuranceShareAmount,
                TotalInsuranceShareAmount = reception.TotalInsuranceShareAmount,
                UsedMaterialCost = reception.UsedMaterialCost,
                CreatorFullName = reception.CreatorFirstName + " " + reception.CreatorLastName,
                TrackingCode = reception.TaminTrackingCode ?? reception.SalamatTrackingCode,
                QueueNumbers = reception.QueueNumber,
                PrintCount = reception.PrintCount,
                Patient = new GetReceptionReceiptDto.InfoPatient
                {
                    Weight = reception.PatientWeight,
                    BirthDate = reception.PatientBirthDate.ToJalaliDate(),
                    SmsPhone = reception.PatientSmsPhone,
                    FullName = reception.PatientFirstName + " " + reception.PatientLastName,
                    NationalCode = reception.PatientNationalCode
                }
            },
            List = reception.DoneServices
        };

        // The same receipt is returned whatever GetService is; only the two id fields on each line
        // differ.
        return receipt;
    }
}
