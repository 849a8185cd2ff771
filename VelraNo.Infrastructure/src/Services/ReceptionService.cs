/*
 * Creates a patient reception inside one database transaction. The request is first priced,
 * optionally filled in for fast reception, and validated against the center settings. The
 * reception is then saved with its payments, balance, services, rental devices, assistants,
 * waiting-visit entry, log and, when enabled, an accounting document. Pricing and validation run
 * before the transaction opens, so a failure there never reaches the savepoint logic. After the
 * commit an SMS may be sent, and the response returns the new ids together with the warehouse
 * warnings gathered while services were added.
 */
using AutoMapper;
using DNTCommon.Web.Core;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs;
using VelraNo.Application.DTOs.Requests.CenterSetting;
using VelraNo.Application.DTOs.Requests.CustomId;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.DTOs.Requests.Reception;
using VelraNo.Application.DTOs.Requests.Sms;
using VelraNo.Application.DTOs.Responses.Reception;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Accounting;
using VelraNo.Shared.AppEnums;
using DNTPersianUtils.Core;
using Dapper;
using Microsoft.Data.SqlClient;
using System.Runtime.ExceptionServices;

namespace VelraNo.Infrastructure.Services;

    public partial class ReceptionService : IReceptionService
    {
        public async Task<SubmitReceptionResponse> CreateReceptionAsync(AddReceptionDto request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            var centerId = _centerService.GetCenterId();

            // Fast reception replaces DoneServices with the result of HandleFastReceptionAsync
            // before pricing, so the calculated totals cover those services.
            if (request.IsFastReception)
                request.DoneServices = await HandleFastReceptionAsync(request);

            // Fills the request's Calc* values that are copied onto the entity below; it must run
            // before CalcDiscounts is read for the approval decision.
            await CalculateReceptionPriceAsync(request);

            var centerSettingModel = await _centerSettingService.GetCenterSettingAsync();

            // Approval is needed only when a discount was calculated and the center requires it.
            // For example, CalcDiscounts 50000 with ReceptionNeedApproval false gives false, and
            // CalcDiscounts 0 gives false whatever the setting.
            var mustBeApproval = request.CalcDiscounts > 0 && centerSettingModel.ReceptionNeedApproval;

            await ValidateReceptionAsync(request.ReceptionInfo, request.DoneServices, request.RentalDevices, mustBeApproval, centerSettingModel);
            await _unitOfWork.BeginTransactionAsync();
            // Any failure before the commit below rolls back to this savepoint and rethrows the
            // original exception.
            await _unitOfWork.CreateSavepointAsync("FirstSavePoint");
            // Tells the catch block whether a rollback is still possible; it becomes true only
            // after CommitTransactionAsync returns.
            var committed = false;

            try
            {
                Domain.Entities.Reception receptionModel = _mapper.Map<Reception>(request.ReceptionInfo);

                // With no date supplied, the reception date falls back to the mapped entity's
                // CreateDate.
                if (!request.ReceptionInfo.ReceptionDate.HasValue)
                    receptionModel.ReceptionDate = receptionModel.CreateDate;

                receptionModel.CreatorId = _httpContextAccessor.CurrentUserId();
                receptionModel.DoctorDiscount = request.CalcDrAsDiscount;
                receptionModel.CenterDiscount = request.CalcCenterDiscount;
                receptionModel.ServiceDiscount = request.CalcServiceDiscount;
                receptionModel.InsuranceContractDiscount = request.CalcInsuranceContractDiscount;
                receptionModel.RentalDeviceCost = request.CalcRentalDevicePrice;
                receptionModel.RentalDeviceDiscount = request.CalcRentalDeviceDiscount;
                receptionModel.ServicesRoundingOffset = request.CalcServicesRoundingOffset;
                receptionModel.Paid = request.CalcPaid;
                receptionModel.UniqueId = await GetReceptionUniqueId();
                receptionModel.SetCenter(centerId);
                receptionModel.NeedApproval = mustBeApproval;
                receptionModel.SupplementInsuranceContractDiscount = request.CalcSupplementInsuranceContractDiscount;
                receptionModel.HaveStep = request.HaveStep;
                receptionModel.StatusId = ReceptionStatus.NotStarted;
                receptionModel.Score = request.CalcScore;
                receptionModel.CouponDiscount = request.CalcCouponDiscount;
                // Without a supplied answer date, one is calculated from the services and
                // department. In both branches every done service receives the same answer date as
                // the reception.
                if (!receptionModel.AnswerDate.HasValue)
                {
                    var answerDate = await CalculateReceptionAnswerDateAsync(request.DoneServices, request.ReceptionInfo.DepartmentId);
                    receptionModel.AnswerDate = answerDate;
                    SetDoneServicesAnswerDate(request.DoneServices, answerDate);
                }
                else
                {
                    SetDoneServicesAnswerDate(request.DoneServices, receptionModel.AnswerDate);
                }

                if (request.ReceptionInfo.FingerPrintDataBytes != null)
                {
                    receptionModel.FingerPrintData = request.ReceptionInfo.FingerPrintDataBytes;
                    receptionModel.FingerPrintImage = request.ReceptionInfo.FingerPrintImageBytes;
                }

                _receptionRepository.Add(receptionModel);
                // This first save gives receptionModel its Id, which the custom id, payments,
                // services, rental devices, assistants and log entry below all depend on.
                await _unitOfWork.SaveChangesAsync();

                int customId = await _customIdService.AddNewReceptionIdAsync(new GetCustomIdObj(receptionModel.Id));

                await AddReceptionPaymentsAsync(request.Payments, receptionModel);

                await ProcessReceptionBalanceAsync(receptionModel, request.FixBalance);
                // Wallet validation runs after the payments and balance have been recorded for
                // this reception. AddReceptionServices then returns expiring-material and
                // order-limit warehouse data, which is kept only for the response.
                await ValidationWalletBalance(receptionModel);

                (Dictionary<int, List<int>> materialsWillExpireSoon, List<int> willReachedOrderLimitWarehouses) = await AddReceptionServices(request.DoneServices, receptionModel.Id);

                await AddAutoDoneServicesAsync(receptionModel);

                await AddReceptionRentalDeviceAsync(request.RentalDevices, receptionModel.Id);

                await AddReceptionAssistantSelectedAsync(request.ReceptionInfo.AssistantSelected, receptionModel.Id);


                await AddToWaitingVisitsAsync(receptionModel, mustBeApproval);

                await _logService.AddLogsAsync(new AddLogDto()
                {
                    ClinicId = centerId.ClinicId,
                    OfficeId = centerId.OfficeId,
                    ReceptionId = receptionModel.Id,
                    DoctorId = request.ReceptionInfo.DoctorId,
                    PatientId = request.ReceptionInfo.PatientId,
                    LogType = PrilalorLogType.CreateReception,
                    CreatorId = request.CreatorId
                });

                // Default rooms change only when a room was chosen. The assistant's default
                // changes only if an assistant is set, while the doctor ids from all done services
                // are passed together as one array.
                if (request.ReceptionInfo.RoomId is not null)
                {
                    if (request.ReceptionInfo.AssistantId is not null)
                        await _assistantDepartmentService.UpdateDefaultRoomIdAsync(request.ReceptionInfo.AssistantId.Value, request.ReceptionInfo.RoomId.Value, request.ReceptionInfo.DepartmentId);

                    await _doctorDepartmentService.UpdateDefaultRoomIdAsync(request.DoneServices.SelectMany(x => x.DoctorIds).ToArray(), request.ReceptionInfo.RoomId.Value, request.ReceptionInfo.DepartmentId);
                }

                // Persists whatever the preceding steps left pending in the unit of work, before
                // the settings check and the accounting document.
                await _unitOfWork.SaveChangesAsync();


                // Throwing here is still inside the try, so all writes since the savepoint are
                // rolled back.
                if (centerSettingModel is null || centerSettingModel.Accounting is null)
                    throw new BadRequestException("تنظیمات مرکز بررسی شود");

                // A document is skipped only when nothing moved: Paid <= 0, PayAble 0,
                // InsuranceShare <= 0, no positive supplement share and CalcDiscounts <= 0. A free
                // visit with no payment and no discount therefore gets no document, while any
                // discount alone triggers one.
                if (centerSettingModel.Accounting.AutoAddReceptionAccountDocument && !(request.ReceptionInfo.Paid <= 0 && (receptionModel.PayAble == 0 && receptionModel.InsuranceShare <= 0 && !(receptionModel.SupplemetInuranceShareAmount > 0) && request.CalcDiscounts <= 0)))
                {
                    // Accounting auto create document by reception
                    var documentId = await _accountDocumentService.AddAccountDocumentAsync(receptionModel);
                    // The document link is saved before the commit.
                    receptionModel.AccountDocuments = new List<ReceptionAccountDocument>(1){
                           new(){AccountDocumentId =  documentId}
                        };
                    await _unitOfWork.SaveChangesAsync();
                }

                // Everything saved above becomes permanent only here; the savepoint rollback no
                // longer applies after this call.
                await _unitOfWork.CommitTransactionAsync();
                committed = true;

                // The SMS goes out after commit, so the visit stays saved even if sending fails. A
                // failure here still reaches the catch block, which then rethrows without a
                // rollback because the transaction has already been committed.
                if (centerSettingModel.SendSmsAfterReception)
                {
                    // The pattern values are passed by position: the reception id, the reserve
                    // time id or an empty string, the Jalali creation date, a link to the
                    // reception page built from the configured AppUrl, and the center name.
                    string mobile = await _patientRepository.GetSmsPhoneByPatientId(receptionModel.PatientId);

                    await _smsSender.SendWithPatternAsync(new SendSmsWithPatternDto()
                    {
                        OfficeId = centerId.OfficeId,
                        ClinicId = centerId.ClinicId,
                        IsCenterSms = true,
                        Mobile = mobile,
                        PatternType = SmsPatternType.SendPatientAfterReception,
                        PatternValues = new[]
                        { 
                            receptionModel.Id.ToString(),
                            receptionModel.DoctorReserveTime?.Id.ToString() ?? "",
                            receptionModel.CreateDate.ToJalaliDate(),
                            $"{_siteSettings.Value.Setting.AppUrl}/Reception/{receptionModel.Id}",
                            await _centerService.GetCenterName(centerId)
                        }
                    });
                }

                // MaterialsWillExpireSoon carries only the dictionary keys, and it is null when no
                // dictionary was returned.
                return new SubmitReceptionResponse()
                {
                    ReceptionId = receptionModel.Id,
                    WareHousesReachedOrderLimit = willReachedOrderLimitWarehouses,
                    MaterialsWillExpireSoon = materialsWillExpireSoon?.Keys,
                    CustomId = customId,
                    MustBeApproved = mustBeApproval
                };
            }
            catch (Exception)
            {
                // The bare throw rethrows the caught exception with its original stack trace after
                // the optional rollback.
                if (!committed)
                    await _unitOfWork.RollbackToSavepointAsync("FirstSavePoint");
                throw;
            }
        }
    }
