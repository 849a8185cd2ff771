using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Requests.AsssistantSalary;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Domain.Entities;
using VelraNo.Shared.AppEnums;
using VelraNo.Application.Helpers;
using VelraNo.Services.Dto.Requests;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using System.Text.Json;

namespace VelraNo.Infrastructure.Services
{
    public partial class ReportService(IApplicationDbContext context) : IReportService, IScopedDependency
    {
        public async Task<List<GetSecretaryWorkTimeResponse>> GetSecretaryWorkTimeReport(GetSecretaryWorkTimeParams request)
        {
            List<int>? centerIds = new();

            if (request.CenterId is not null && request.CenterId != 0) { centerIds.Add(request.CenterId.Value); }
            else centerIds = await context.Center.Select(x => x.Id).ToListAsync();

            var secLog = await context.History.Where(h => h.UserId == request.SecretaryId &&
                 (request.From == null || h.CreateDate.Date >= request.From.Value.Date) &&
                  (request.To == null || h.CreateDate.Date <= request.To.Value.Date)).ToListAsync();

            var result = await context.User.Where(x =>
                (request.CenterId == null || request.CenterId == 0 || centerIds.Contains(x.CenterId)) &&
                x.UserLevelType == UserLevelType.Reception &&
                (!request.SecretaryId.HasValue || x.Id == request.SecretaryId) &&
                x.IsActive)
            .Select(x => new GetSecretaryWorkTimeResponse()
            {
                CenterCode = x.Center.Code,
                CenterTitle = x.Center.Title,
                SecretaryId = x.Id,
                SecretaryName = x.FirstName + " " + x.LastName,
                TotalWorkDays = request.From != null && request.To != null
        ? (request.To.Value.Date - request.From.Value.Date).Days + 1
        : 0,
                TotalRollCallDays = context.History.Where(h => h.UserId == x.Id &&
                    (request.From == null || h.CreateDate.Date >= request.From.Value.Date) &&
             (request.To == null || h.CreateDate.Date <= request.To.Value.Date)).GroupBy(h => h.CreateDate.Date).Count()
            })
 .ToListAsync();

            foreach (var item in result)
            {
                item.Data = request.To == null ? new List<GetSecretaryRollCallDaysReport>() : Enumerable.Range(0,
                      request.To != null && request.From != null
                          ? (int)(request.To.Value - request.From.Value).Days + 1
                          : 1).Select(x =>
                      {
                          return new GetSecretaryRollCallDaysReport()
                          {
                              Date = request.From.Value.AddDays(x).Date.ToString("yyyy-MM-dd"),
                              WorkTime = CalculateWorkTimeAsync(secLog.Where(s => s.CreateDate.Date == request.From.Value.AddDays(x).Date).ToList()).workTime,
                              TotalMinutes = CalculateWorkTimeAsync(secLog.Where(s => s.CreateDate.Date == request.From.Value.AddDays(x).Date).ToList()).TotalMinutes,
                              LoginTime = secLog.FirstOrDefault(c => c.CreateDate.Date == request.From.Value.AddDays(x).Date
                          && c.LogType == PrilalorLogType.Login)?.CreateDate.TimeOfDay,
                              LogOutTime = secLog.LastOrDefault(c => c.CreateDate.Date == request.From.Value.AddDays(x).Date
                            && c.LogType == PrilalorLogType.LogOut)?.CreateDate.TimeOfDay
                          };
                      }).ToList();
            }

            return result;
        }

        public (decimal workTime, int TotalMinutes) CalculateWorkTimeAsync(List<History> logs)
        {
            decimal workTime = 0;
            var totalMinutes = 0;
            for (int i = 0; i < logs.Count - 1; i++)
            {
                if (logs[i].Value == "True")
                {
                    var start = logs[i].CreateDate.TimeOfDay;
                    var end = logs[i + 1].CreateDate.TimeOfDay;
                    workTime += decimal.Parse((end - start).TotalHours.ToString("F2"));
                    if(workTime > 0) { totalMinutes += (end - start).Minutes; }
                }
            }

            return (workTime, totalMinutes);
        }
      
        public async Task<List<GetDeliveredServicesReportResponse>> GetdeliveredServicesReport(GetDeliveredServicesReportParams request)
        {
            var onlineDoneServices = context.DoneService.Where(x => x.Reception.CreateDate >= request.StartDate.Value.Date &&
           x.Reception.CreateDate <= request.EndDate.Value.Date &&
           x.Reception.CenterId == request.CenterId);

            var result = await onlineDoneServices.GroupBy(x => new { x.CenterServiceDetail.ServiceDetailId, x.CenterServiceDetail.ServiceDetail.ServiceId }).Select(item => new GetDeliveredServicesReportResponse
            {
                ServiceId = item.Key.ServiceDetailId,
                ServiceName = item.First().CenterServiceDetail.ServiceDetail.Service.Title + " " + item.First().CenterServiceDetail.ServiceDetail.Title,
                TotalCost = item.Sum(x => x.ServiceCost),
                InsuranceCost = item.Where(x => x.CenterServiceDetail.ServiceDetailId == item.Key.ServiceDetailId && x.CenterServiceDetail.InsuranceFunds.InsuranceId == 1).Sum(x => x.ServiceCost),
                TotalCount = item.Where(x => x.CenterServiceDetail.ServiceDetailId == item.Key.ServiceDetailId && !(x.CenterServiceDetail.InsuranceFunds.InsuranceId == 1)).Sum(x => x.ServiceCount) +
                                       item.Where(x => x.CenterServiceDetail.ServiceDetailId == item.Key.ServiceDetailId).Sum(x =>
                                       x.CenterServiceDetail.InsuranceFunds.InsuranceId == 1 || !(x.CenterServiceDetail.InsuranceFunds.InsuranceId == 1) ? x.ServiceCount : 0),
                TotalPatientCount = item.Where(x => x.CenterServiceDetail.ServiceDetailId == item.Key.ServiceDetailId).Sum(x =>
                                      x.CenterServiceDetail.InsuranceFunds.InsuranceId == 1 || !(x.CenterServiceDetail.InsuranceFunds.InsuranceId == 1) ? x.ServiceCount : 0),
                InsuranceCount = item.Where(x => x.CenterServiceDetail.ServiceDetailId == item.Key.ServiceDetailId && x.CenterServiceDetail.InsuranceFunds.InsuranceId == 1).Sum(x => x.ServiceCount),

            }).ToListAsync();

            return result;
        }

        public async Task<List<GetDoctorWorkSummaryReportResponse>> GetDoctorWorkSummaryReport(GetDoctorWorkSummaryReportParams request)
        {
            var query1 = context.Reception
                .Where(x => x.CreateDate >= request.From.Value.Date && x.CreateDate <= request.To.Value.Date
                    && (!request.CenterId.HasValue || x.CenterId == request.CenterId)
                    && x.DoneServices.Count(d => d.DoneServiceUsers.Count(u => u.DoctorId == x.DoctorId) > 0) > 0
                    && x.DoctorId.HasValue)
                .GroupBy(x => new { x.DoctorId, x.Doctor.NationalCode })
                .Select(item => new GetDoctorWorkSummaryReportResponse
                {
                    DoctorId = item.Key.DoctorId,
                    NationalCode = item.Key.NationalCode,
                    DoctorName = item.First().Doctor.FirstName + " " + item.First().Doctor.LastName,
                    DefaultReceptionCount = item.Count(r => r.ReceptionStateId == 1),
                    DoctorServiceCount = item.Sum(r => r.DoneServices.Where(d => d.DoneServiceUsers.Count(u => u.DoctorId == item.Key.DoctorId) > 0).Sum(d => d.ServiceCount)),
                    DoctorServiceCost = item.Sum(r => r.DoneServices.Where(d => d.DoneServiceUsers.Count(u => u.DoctorId == item.Key.DoctorId) > 0).Sum(d => d.ServiceCost)),
                    DoctorReceptionCount = item.Count(),
                    DoctorPrice = item.Count(r => r.DoneServices.Count(d => d.DoneServiceUsers.Count(u => u.DoctorId == item.Key.DoctorId) > 0) > 0),
                })
                .OrderByDescending(item => item.DoctorId)
                .ToList();

            if (!query1.IsNullOrEmpty()) return query1;


            var query = context.Reception
                .Where(x => x.CreateDate >= request.From.Value.Date && x.CreateDate <= request.To.Value.Date
                    && (!request.CenterId.HasValue || x.CenterId == request.CenterId)
                    && x.DoneServices.Count(d => d.DoneServiceUsers.Count(u => u.DoctorId == x.DoctorId) > 0) > 0)
                .GroupBy(x => new { x.DoctorId, x.Doctor.NationalCode })
                .Select(item => new GetDoctorWorkSummaryReportResponse
                {
                    DoctorId = item.Key.DoctorId,
                    NationalCode = item.Key.NationalCode,
                    DoctorName = item.First().Doctor.FirstName + " " + item.First().Doctor.LastName,
                    DefaultReceptionCount = item.Count(r => r.ReceptionStateId == 1),
                    DoctorServiceCount = item.Sum(r => r.DoneServices.Where(d => d.DoneServiceUsers.Count(u => u.DoctorId == item.Key.DoctorId) > 0).Sum(d => d.ServiceCount)),
                    DoctorServiceCost = item.Sum(r => r.DoneServices.Where(d => d.DoneServiceUsers.Count(u => u.DoctorId == item.Key.DoctorId) > 0).Sum(d => d.ServiceCost)),
                    DoctorReceptionCount = item.Count(),
                    DoctorPrice = item.Count(r => r.DoneServices.Count(d => d.DoneServiceUsers.Count(u => u.DoctorId == item.Key.DoctorId) > 0) > 0),
                })
                .OrderByDescending(item => item.DoctorId)
                .ToList();

            return query;
        }

        public async Task<List<GetAssistantWorkSummaryReportParams>> GetAssistantWorkSummaryReport(GetAssistantWorkSummaryReportParams request)
        {
            var query = context.Reception
                .Where(x => x.CreateDate >= request.From.Value.Date && x.CreateDate <= request.To.Value.Date
                    && (!request.CenterId.HasValue || x.CenterId == request.CenterId)
                    && x.DoneServices.Where(d => d.DoneServiceUsers.Count(u => u.AssistantId == x.AssistantId) > 0).Count() > 0)
                .GroupBy(x => new { x.AssistantId, x.Assistant.NationalCode })
                .Select(item => new GetAssistantWorkSummaryReportParams
                {
                    AssistantId = item.Key.AssistantId,
                    NationalCode = item.Key.NationalCode,
                    AssistantName = item.First().Assistant.FirstName + " " + item.First().Assistant.LastName,
                    DefaultReceptionCount = item.Where(r => r.ReceptionStateId == 1).Count(),
                    AssistantServiceCount = item.Sum(r => r.DoneServices.Where(d => d.DoneServiceUsers.Where(u => u.AssistantId == item.Key.AssistantId).Count() > 0).Sum(d => d.ServiceCount)),
                    AssistantServiceCost = item.Sum(r => r.DoneServices.Where(d => d.DoneServiceUsers.Where(u => u.AssistantId == item.Key.AssistantId).Count() > 0).Sum(d => d.ServiceCost)),
                    AssistantReceptionCount = item.Count(),
                    AssistantPrice = item.Count(r => r.DoneServices.Where(d => d.DoneServiceUsers.Where(u => u.AssistantId == item.Key.AssistantId).Count() > 0).Count() > 0),
                })
                .OrderByDescending(item => item.AssistantId)
                .ToList();

            if (!query.IsNullOrEmpty())
                return query;


            var query1 = context.Reception
                .Where(x => x.CreateDate >= request.From.Value.Date && x.CreateDate <= request.To.Value.Date
                    && (!request.CenterId.HasValue || x.CenterId == request.CenterId)
                    && x.AssistantId.HasValue
                    && x.DoneServices.Where(d => d.DoneServiceUsers.Where(u => u.AssistantId == x.AssistantId).Count() > 0).Count() > 0)
                .GroupBy(x => new { x.AssistantId, x.Assistant.NationalCode })
                .Select(item => new GetAssistantWorkSummaryReportParams
                {
                    AssistantId = item.Key.AssistantId,
                    NationalCode = item.Key.NationalCode,
                    AssistantName = item.First().Assistant.FirstName + " " + item.First().Assistant.LastName,
                    DefaultReceptionCount = item.Where(r => r.ReceptionStateId == 1).Count(),
                    AssistantServiceCount = item.Sum(r => r.DoneServices.Where(d => d.DoneServiceUsers.Where(u => u.AssistantId == item.Key.AssistantId).Count() > 0).Sum(d => d.ServiceCount)),
                    AssistantServiceCost = item.Sum(r => r.DoneServices.Where(d => d.DoneServiceUsers.Where(u => u.AssistantId == item.Key.AssistantId).Count() > 0).Sum(d => d.ServiceCost)),
                    AssistantReceptionCount = item.Count(),
                    AssistantPrice = item.Count(r => r.DoneServices.Where(d => d.DoneServiceUsers.Where(u => u.AssistantId == item.Key.AssistantId).Count() > 0).Count() > 0),
                })
                .OrderByDescending(item => item.AssistantId)
                .ToList();

            return query1;
        }

        public async Task<List<GetAssistantDeliveredServicesReportResponse>> GetAssistantDeliveredServicesReport(GetAssistantDeliveredServicesReportParams request)
        {
            var onlineDoneServices = context.DoneService.Where(x => x.Reception.CreateDate >= request.StartDate.Value.Date &&
                x.Reception.CreateDate <= request.EndDate.Value.Date &&
                x.Reception.CenterId == request.CenterId &&
                x.DoneServiceUsers.Where(u => u.AssistantId == request.AssistantId).Count() > 0);

            var result = await onlineDoneServices.GroupBy(x => new { x.CenterServiceDetail.ServiceDetailId, x.CenterServiceDetail.ServiceDetail.ServiceId }).Select(item => new GetAssistantDeliveredServicesReportResponse
            {
                ServiceId = item.Key.ServiceDetailId,
                ServiceName = item.First().CenterServiceDetail.ServiceDetail.Service.Title + " " + item.First().CenterServiceDetail.ServiceDetail.Title,
                TotalCost = item.Sum(x => x.ServiceCost),
                InsuranceCost = item.Where(x => x.CenterServiceDetail.ServiceDetailId == item.Key.ServiceDetailId && x.CenterServiceDetail.InsuranceFunds.InsuranceId == 1).Sum(x => x.ServiceCost),
                TotalCount = item.Where(x => x.CenterServiceDetail.ServiceDetailId == item.Key.ServiceDetailId && !(x.CenterServiceDetail.InsuranceFunds.InsuranceId == 1)).Sum(x => x.ServiceCount) +
                                       item.Where(x => x.CenterServiceDetail.ServiceDetailId == item.Key.ServiceDetailId).Sum(x =>
                                       x.CenterServiceDetail.InsuranceFunds.InsuranceId == 1 || !(x.CenterServiceDetail.InsuranceFunds.InsuranceId == 1) ? x.ServiceCount : 0),
                TotalPatientCount = item.Where(x => x.CenterServiceDetail.ServiceDetailId == item.Key.ServiceDetailId).Sum(x =>
                                      x.CenterServiceDetail.InsuranceFunds.InsuranceId == 1 || !(x.CenterServiceDetail.InsuranceFunds.InsuranceId == 1) ? x.ServiceCount : 0),
                InsuranceCount = item.Where(x => x.CenterServiceDetail.ServiceDetailId == item.Key.ServiceDetailId && x.CenterServiceDetail.InsuranceFunds.InsuranceId == 1).Sum(x => x.ServiceCount),

            }).ToListAsync();

            return result;
        }

        public async Task<List<GetReceptionStatusReportResponse>> GetReceptionReport(GetReceptionReportParams request)
        {
            List<int> centerIds = new();

            if (request.CenterId is not null && request.CenterId != 0)
                centerIds.Add(request.CenterId.Value);
            else
                centerIds = await context.Center.Select(x => x.Id).ToListAsync();

            var result = await context.Reception.Where(x => request.CenterId == null || request.CenterId == 0 || centerIds.Contains(x.CenterId) &&

            ((request.ReceptionNumber == null || request.ReceptionNumber == 0) && request.CreateDateFrom.Value.Date <= x.CreateDate.Date && x.CreateDate.Date <= request.CreateDateTo.Value.Date &&
             (request.CenterInfactionId == null || x.DoneServices.Any(d => d.DoneServiceInfectionControls.Any(dsu => dsu.ItemErrorTypeId == request.CenterInfactionId))) &&
             (request.CenterServiceDetailId == null || x.DoneServices.Any(d => d.CenterServiceDetailId == request.CenterServiceDetailId)) &&
             (request.ReceptionTypeId == null || x.DoneServices.Any(d => d.ReceptionTypeId == request.ReceptionTypeId))) ||
             (request.ReceptionNumber != null && x.Id == request.ReceptionNumber))
                .Select(x => new GetReceptionStatusReportResponse()
                {
                    ReceptionNumber = x.Id,
                    ReceptionState = x.ReceptionState.Name,
                    ReceptionTime = x.CreateDate.ToFarsi() + " - " + x.CreateDate.TimeOfDay.ToGeToString(),
                    PatientName = x.Person.FirstName + " " + x.Person.LastName,
                    Tell = x.Person.TellNumber,
                    ServiceState = x.DoneServices.Any(d => d.DoneServiceUsers.Any(s => s.IsPay == false)) ? "پرداخت نشده" : "پرداخت شده",
                    ResultState = x.DoneServices.Any(d => d.TraceNumber == null) ? "انجام نشده" : "انجام شده",
                }).ToListAsync();

            return result;
        }

        public async Task<List<GetSaleFactorReportResponse>> GetSaleFactorReport(GetSaleFactorReportParameters request, BaseCenterDto centerInfo)
        {
            List<int> centerIds = new();

            if (request.CenterId is not null && request.CenterId != 0) { centerIds.Add(request.CenterId.Value); }
            else centerIds = await context.Center.Select(x => x.Id).ToListAsync();

            var response = await context.DoneService
                .Where(x => x.ReceptionId != null && request.CenterId == null || request.CenterId == 0 || centerIds.Contains(x.Reception.CenterId) &&
                request.StartDate.Value.Date <= x.CreateDate.Date && x.CreateDate.Date <= request.EndDate.Value.Date)
                .GroupBy(x => x.CenterServiceDetailId)
                .Select(x => new GetSaleFactorReportResponse
                {
                    ServiceName = x.FirstOrDefault().CenterServiceDetail.ServiceDetail.Title,
                    SaleCount = x.Sum(x => x.ServiceCount) + x.Where(x => x.CenterServiceDetail.ParentCenterServiceDetailId != null &&
                     x.ServiceDetailCost == 0).Sum(x => x.ServiceCount),
                    FreeServiceCount = x.Where(x => x.CenterServiceDetail.ParentCenterServiceDetailId != null &&
                     x.ServiceDetailCost == 0).Sum(x => x.ServiceCount),
                    UnitPrice = x.Sum(x => x.ServiceDetailCost) / x.Sum(x => x.ServiceCount) + x.Where(x => x.CenterServiceDetail.ParentCenterServiceDetailId != null &&
               x.ServiceDetailCost == 0).Sum(x => x.ServiceDetailCost) / x.Where(x => x.CenterServiceDetail.ParentCenterServiceDetailId != null &&
               x.ServiceDetailCost == 0).Sum(x => x.ServiceCount),
                    TotalServiceDetailCost = x.Sum(x => x.ServiceDetailCost),
                    TotalPatientDiscount = x.Sum(x => x.PersonDiscountCost) + 0,
                    TotalServiceCost = x.Sum(x => x.ServiceCost) + 0
                }).ToListAsync();

            response = response.Where(x => x.SaleCount != 0).ToList();

            return response;
        }

        public async Task<List<GetDeviceUsageReportResponse>> GetDeviceUsageReport(GetDeviceUsageReportParams request, BaseCenterDto centerInfo)
        {
            var result = await context.CenterDevice
                .Where(cd => cd.CenterId == (request.CenterId.HasValue ? request.CenterId : centerInfo.CenterId) &&
                             cd.AssetItemId == request.AssetItemId)
                .Select(cd => new GetDeviceUsageReportResponse
                {
                    UserFullName = cd.User.FirstName + " " + cd.User.LastName,
                    ComputerName = cd.ComputerName,
                    SystemBootTime = cd.SystemBootTime,
                    LoginTime = cd.LoginTime,
                    LogoutTime = cd.LogouttTime
                })
                .ToListAsync();

            return result;
        }

        public async Task<List<GetReagentReportResponse>> GetReagentReport(GetReagentReportParams request)
        {
            if (!request.StartDate.HasValue || !request.EndDate.HasValue)
                throw new ArgumentException("StartDate and EndDate are required.");

            var result = await context.CenterReagentItemSignDetail
                .AsNoTracking()
                .Where(r => r.Reagent.CenterReagent.CenterId == request.CenterId
                            && r.Reagent.CenterReagent.ReagentId == request.ReagentId
                            && request.StartDate <= r.Reagent.CenterReagent.CheckOutDate
                            && r.Reagent.CenterReagent.CheckOutDate <= request.EndDate)
                .Select(r => new GetReagentReportResponse
                {
                    ReagentId = r.Reagent.CenterReagent.ReagentId,
                    ReagentName = r.Reagent.CenterReagent.Reagent.Title,
                    CenterReagentId = r.Reagent.CenterReagent.Id,
                    CenterReagentSigned = r.Reagent.CenterReagent.IsSigned,
                    ReagentItemId = r.Reagent.Id,
                    ReagentItemSigned = r.Reagent.IsSigned ?? false,
                    SerialNumber = r.Reagent.SerialNumber,
                    ExpireDate = r.Reagent.CenterReagent.ExpireDate,
                    ReagentItemSignDetailId = r.Id,
                    SignerUserId = r.SignerUserId,
                    SignType = r.SignType != null ? r.SignType.Value.ToString() : "سیگنال نشده",
                    HandoverRecipientHandoverType = r.HandoverRecipientHandoverType.ToString(),
                    ReceiverLabTechnicianName = r.ReceiverLabTechnician.FirstName + " " + r.ReceiverLabTechnician.LastName,
                    HandoverType = r.HandoverType.ToString(),
                    SignerUserName = r.SignerUser.FirstName + " " + r.SignerUser.LastName
                })
                .ToListAsync();

            return result;
        }


        public async Task<List<GetDoctorSaleFactorReportResponse>> GetDoctorSaleFactorReport(GetSaleFactorReportParameters request)
        {

            var response = await context.DoneService
                .Where(x => x.ReceptionId != null &&
                request.startValue.Value.Date <= x.CreateDate.Date &&
                x.CreateDate.Date <= DateTime.Now.Date &&
                x.Reception.Doctor.NationalCode == request.CenterId.ToString())
                .GroupBy(x => x.CenterServiceDetailId)
                .Select(x => new GetDoctorSaleFactorReportResponse()
                {
                    ServiceName = x.FirstOrDefault().CenterServiceDetail.ServiceDetail.Title,
                    SaleCount = x.Sum(x => x.ServiceCount) + x.Where(x => x.CenterServiceDetail.ParentCenterServiceDetailId != null &&
                     x.ServiceDetailCost == 0).Sum(x => x.ServiceCount),
                    FreeServiceCount = x.Where(x => x.CenterServiceDetail.ParentCenterServiceDetailId != null &&
                     x.ServiceDetailCost == 0).Sum(x => x.ServiceCount),
                    UnitPrice = x.Sum(x => x.ServiceDetailCost) / x.Sum(x => x.ServiceCount) + x.Where(x => x.CenterServiceDetail.ParentCenterServiceDetailId != null &&
               x.ServiceDetailCost == 0).Sum(x => x.ServiceDetailCost) / x.Where(x => x.CenterServiceDetail.ParentCenterServiceDetailId != null &&
               x.ServiceDetailCost == 0).Sum(x => x.ServiceCount),
                    TotalServiceDetailCost = x.Sum(x => x.ServiceDetailCost),
                    TotalPatientDiscount = x.Sum(x => x.PersonDiscountCost) + 0,
                    TotalServiceCost = x.Sum(x => x.ServiceCost) + 0
                }).ToListAsync();

            response = response.Where(x => x.SaleCount != 0).ToList();

            return response;
        }

        public async Task<List<GetWareHouseMaterialReportResponse>> GetWareHouseMaterialReport(GetWareHouseMaterialParams request, BaseCenterDto centerInfo)
        {
            try
            {
                List<int>? centerIds = new();

                if (request.CenterId is not null && request.CenterId != 0) { centerIds.Add(request.CenterId.Value); }
                else centerIds = await context.Center.Select(x => x.Id).ToListAsync();

                var response = await context.DoneService
                 .Where(x => x.ReceptionId != null && request.CenterId is not null && request.CenterId != 0 && centerIds.Contains(x.Reception.CenterId) && request.WareHouseType == "Consumed" &&
                 x.CenterServiceDetail.CenterServiceDetailCostType == CenterServiceDetailCostType.Material &&
                 request.StartDate.Value.Date <= x.CreateDate.Date && x.CreateDate.Date <= request.EndDate.Value.Date ||
                 x.ReceptionId != null && request.CenterId is not null && request.CenterId != 0 && centerIds.Contains(x.Reception.CenterId) && request.WareHouseType != "Consumed" &&
                 x.CenterServiceDetail.CenterServiceDetailCostType == CenterServiceDetailCostType.Material &&
                 request.StartDate.Value.Date <= x.CreateDate.Date && x.CreateDate.Date <= request.EndDate.Value.Date &&
                 x.Reception.CenterId == request.CenterId || request.CenterId == null && x.ReceptionId != null && request.WareHouseType == "Consumed" &&
                 x.CenterServiceDetail.CenterServiceDetailCostType == CenterServiceDetailCostType.Material &&
                 request.StartDate.Value.Date <= x.CreateDate.Date && x.CreateDate.Date <= request.EndDate.Value.Date ||
                 request.CenterId == null && x.ReceptionId != null && request.WareHouseType != "Consumed" &&
                 x.CenterServiceDetail.CenterServiceDetailCostType == CenterServiceDetailCostType.Material &&
                 request.StartDate.Value.Date <= x.CreateDate.Date && x.CreateDate.Date <= request.EndDate.Value.Date)
                 .GroupBy(x => new { x.CenterServiceDetail.ServiceDetailId })
                 .Select(x => new GetWareHouseMaterialReportResponse
                 {
                     ServiceName = x.First().CenterServiceDetail.ServiceDetail.Title,
                     TotalCost = x.Sum(x => x.ServiceDetailCost),
                     Count = x.Sum(x => x.ServiceCount) + x.Where(x => x.CenterServiceDetail.ParentCenterServiceDetailId != null &&
                     x.ServiceDetailCost == 0).Sum(x => x.ServiceCount),
                     Center = request.CenterId != null ? x.First().Reception.Center.Title : "همه مرکز ها",
                 }).ToListAsync();

                return response;
            }
            catch
            {
                return null;
            }
        }

        public async Task<List<GetReceptionDailyReportResponseDto>> GetReceptionDailyReport(GetReceptionReportParams request, BaseCenterDto centerInfo)
        {
            try
            {
                List<int> centerIds = new();

                if (request.CenterId is not null && request.CenterId != 0)
                {
                    centerIds.Add(request.CenterId.Value);
                }
                else
                {
                    centerIds = await context.Center.Select(x => x.Id).ToListAsync();
                }


                var response = await context.Reception
                    .Where(x => request.CenterId == null || request.CenterId == 0 || centerIds.Contains(x.CenterId) &&
                       request.CreateDateFrom.Value.Date <= x.CreateDate.Date && x.CreateDate.Date <= request.CreateDateTo.Value.Date &&
                       (request.CenterInfactionId == null || x.DoneServices.Any(d => d.DoneServiceInfectionControls.Any(dsu => dsu.ItemErrorTypeId == request.CenterInfactionId))) &&
                       (request.CenterServiceDetailId == null || x.DoneServices.Any(d => d.CenterServiceDetailId == request.CenterServiceDetailId)) &&
                       (request.ReceptionTypeId == null || x.DoneServices.Any(d => d.ReceptionTypeId == request.ReceptionTypeId))).ToListAsync();

                if ((request.ReceptionNumber == null || request.ReceptionNumber == 0) && request.CreateDateFrom.Value.Date <= DateTime.Now.Date && DateTime.Now.Date <= request.CreateDateTo.Value.Date)
                {
                    response = response.Where(x => x.ReceptionStateId == 1 || x.ReceptionStateId == 5).ToList();
                }

                if (request.ReceptionNumber != null && request.ReceptionNumber != 0)
                {
                    response = response.Where(x => x.Id == request.ReceptionNumber).ToList();
                }

                if (request.ReceptionNumber != null || request.CreateDateFrom.Value.Date <= DateTime.Now.Date && DateTime.Now.Date <= request.CreateDateTo.Value.Date)
                {
                    var groupedData = response.GroupBy(r => r.ReceptionStateId)
                        .Select(group => new GetReceptionDailyReportResponseDto()
                        {
                            ReceptionState = group.Key == 1 ? "انجام نشده" : group.Key == 2 ? "انجام شده" :
                            group.Key == 3 ? "باطل شده با درخواست" : group.Key == 4 ? "باطل شده بدون درخواست" :
                            group.Key == 5 ? "ناتکمیل" : group.Key == null ? "نا مشخص" : null!,
                            ReceptionStateCount = group.Count()
                        })
                        .ToList();
                    return groupedData;
                }
                else
                {
                    var result = response.Where(x => (request.ReceptionNumber == null || request.ReceptionNumber == 0) &&
                             request.CreateDateFrom.Value.Date <= x.CreateDate.Date && x.CreateDate.Date <= request.CreateDateTo.Value.Date &&
                             (request.CenterInfactionId == null || x.DoneServices.Any(d => d.DoneServiceInfectionControls.Any(dsu => dsu.ItemErrorTypeId == request.CenterInfactionId))) &&
                               (request.CenterServiceDetailId == null || x.DoneServices.Any(d => d.CenterServiceDetailId == request.CenterServiceDetailId)) &&
                               (request.ReceptionTypeId == null || x.DoneServices.Any(d => d.ReceptionTypeId == request.ReceptionTypeId))).GroupBy(r => r.ReceptionStateId)
                              .Select(group => new GetReceptionDailyReportResponseDto()
                              {
                                  ReceptionState = group.Key == 1 ? "انجام نشده" : group.Key == 2 ? "انجام شده" :
                           group.Key == 3 ? "باطل شده با درخواست" : group.Key == 4 ? "باطل شده بدون درخواست" :
                           group.Key == 5 ? "ناتکمیل" : group.Key == null ? "نا مشخص" : null!,
                                  ReceptionStateCount = group.Count()
                              })
                              .ToList();

                    return result;
                }
            }
            catch
            {
                return null;
            }
        }

        public async Task<List<GetReceptionDailyReportResponseDto>> GetReceptionDoneServicesReport(GetReceptionDoneServicesReportParams request, BaseCenterDto centerInfo)
        {
            try
            {
                List<int> centerIds = new();

                if (request.CenterId is not null && request.CenterId != 0) { centerIds.Add(request.CenterId.Value); }
                else centerIds = await context.Center.Select(x => x.Id).ToListAsync();

                var response = await context.Reception
                .Where(x => request.CenterId == null || request.CenterId == 0 || centerIds.Contains(x.CenterId) &&
                 (request.ReceptionNumber == null || request.ReceptionNumber == 0) &&
                 request.CreateDateFrom.Value.Date <= x.CreateDate.Date && x.CreateDate.Date <= request.CreateDateTo.Value.Date &&
                 (request.ReceptionNumber == null || request.ReceptionNumber == 0) &&
                 (request.CenterInfactionId == null || x.DoneServices.Any(d => d.DoneServiceInfectionControls.Any(dsu => dsu.ItemErrorTypeId == request.CenterInfactionId))) &&
                 (request.CenterServiceDetailId == null || x.DoneServices.Any(d => d.CenterServiceDetailId == request.CenterServiceDetailId)) &&
                 (request.ReceptionTypeId == null || x.DoneServices.Any(d => d.ReceptionTypeId == request.ReceptionTypeId))).ToListAsync();

                if (request.ReceptionNumber != null && request.ReceptionNumber != 0)
                {
                    var groupedData = response
                        .GroupBy(r => r.Id == request.ReceptionNumber)
                        .Select(group => new GetReceptionDailyReportResponseDto()
                        {
                            ReceptionState = "مشخصات پذیرش",
                            ReceptionStateCount = request.ReceptionNumber,
                        })
                        .ToList();
                    return groupedData;
                }
                else
                {
                    var result = response.GroupBy(x => 1).Select(r => new GetReceptionDailyReportResponseDto()
                    {
                        ReceptionState = "تعداد پذیرش ها",
                        ReceptionStateCount = r.Count()
                    }).ToList();

                    return result;
                }
            }
            catch
            {
                return null;
            }
        }

        public async Task<List<GetReceptionResultReportResponseDto>> GetReceptionResultStatusReport(GetReceptionResultReportParams request, BaseCenterDto centerInfo)
        {
            List<int> centerIds = new();
            int?[] contractIds;

            if (request.CenterId is not null && request.CenterId != 0) { centerIds.Add(request.CenterId.Value); }
            else centerIds = await context.Center.Select(x => x.Id).ToListAsync();

            if (request.PersonContractedTypeId is not null && request.PersonContractedTypeId != 0)
            {
                contractIds = await context.PersonContracts
        .Where(x => request.PersonContractedTypeId == 1 || x.CreateDate < request.endValue && request.beginValue < x.EndDate)
        .Select(x => x.PersonContractedTypeId).ToArrayAsync();
            }
            else
            {
                contractIds = null;
            }

            var response = await context.Reception.Where(x => request.CenterId == null || request.CenterId == 0 || centerIds.Contains(x.CenterId) &&
                 request.beginValue < x.CreateDate && x.CreateDate < request.endValue &&
                 (request.PersonContractedTypeId == null || request.PersonContractedTypeId == 0 || contractIds.Contains(x.PersonContractedTypeId)) ||
                 request.CenterId == null || request.CenterId == 0 || centerIds.Contains(x.CenterId) &&
                 request.beginValue < x.CreateDate && x.CreateDate < request.endValue).ToListAsync();

            var groupedData = response.GroupBy(r => r.PatientVisitStateId)
                    .Select(group => new GetReceptionResultReportResponseDto()
                    {
                        ResultState = group.Key == 1 ? "حضور" : group.Key == 2 ? "عدم حضور" : null,
                        ReceptionStateCount = group.Count()
                    })
                    .ToList();

            return groupedData;
        }

        public async Task<List<GetReceptionUsedMaterialReportResponseDto>> GetReceptionUsedMaterialReport(GetReceptionUsedMaterialReportParams request, BaseCenterDto centerInfo)
        {
            try
            {
                var result = await context.DoneService.Where(x => x.ReceptionId != null && x.CenterServiceDetail.CenterServiceDetailCostType == CenterServiceDetailCostType.Material &&
                          request.StartDate.Value.Date <= x.CreateDate.Date && x.CreateDate.Date <= request.EndDate.Value.Date && x.Reception.CenterId == request.CenterId &&
                          x.Reception.InformationCompany.InformationRowId != 112 ||
                          x.ReceptionId != null && x.CenterServiceDetail.CenterServiceDetailCostType == CenterServiceDetailCostType.Material &&
                          request.StartDate.Value.Date <= x.CreateDate.Date && x.CreateDate.Date <= request.EndDate.Value.Date && x.Reception.InformationCompany.InformationRowId != 112 &&
                          request.CenterId == null || request.CenterId == 0)
                .GroupBy(x => new { x.CenterServiceDetail.ServiceDetailId, x.CreateDate.Date })
                .Select(x => new GetReceptionUsedMaterialReportResponseDto
                {
                    ServiceName = x.First().CenterServiceDetail.ServiceDetail.Title,
                    ReceptionDate = ((DateTime)x.Key.Date),
                    Count = x.Sum(x => x.ServiceCount) + x.Where(x => x.CenterServiceDetail.ParentCenterServiceDetailId != null &&
                    x.ServiceDetailCost == 0).Sum(x => x.ServiceCount),
                    CenterName = request.CenterId != null ? x.First().Reception.Center.Title : "همه مرکز ها",
                }).ToListAsync();

                return result;
            }
            catch
            {
                return null;
            }
        }

        public async Task<GetDoctorMonthlyWorkReportResponse> GetDoctorMonthlyWorkReport(GetDoctorSalaryParams parameters, BaseCenterDto centerInfo)
        {
            try
            {
                var month = JalaliDateHelper.GetJalaliMonthRange(parameters.Year, parameters.Month);
                var doctor = await context.User.Where(d => d.Id == parameters.SearchDoctorsId).Select(d => new { d.Id, Name = d.FirstName + " " + d.LastName }).FirstOrDefaultAsync();
                var doneServices = await context.DoneService.Where(r => r.Reception.DoctorId == parameters.SearchDoctorsId).ToListAsync();

                if (doctor is null)
                {
                    throw new InvalidOperationException("Doctor not found");
                }

                var attendances = await context.Attendance
                    .Where(a => a.UserId == parameters.SearchDoctorsId
                             && a.Date >= month.StartDate && a.Date <= month.EndDate)
                    .GroupBy(a => a.Date)
                    .ToListAsync();

                int GetTotalWorkedHour(DateTime date)
                {
                    var dayAttendances = attendances.FirstOrDefault(x => x.Key.Date == date.Date);
                    if (dayAttendances == null)
                    {
                        return 0;
                    }
                    return dayAttendances.Sum(x => x.TotalWorkedHours());
                }

                var receptions = doneServices
                 .Where(r => r.CreateDate.Date >= month.StartDate
                          && r.CreateDate.Date <= month.EndDate
                          && r.Reception.DoctorId == parameters.SearchDoctorsId)
                 .GroupBy(r => r.CreateDate.Date)
                 .Select(x => new GetDoctorMonthlyWorkReportResponse.ListDto()
                 {
                     ReceptionDate = x.Key,
                     TotalWorkedHour = GetTotalWorkedHour(x.Key),
                     ServiceCost = x.Sum(x => x.ServiceCost),
                     DoctorShareAmount = x.SelectMany(d => d.DoneServiceUsers).Sum(s => s.UserShareAmount ?? 0),
                 })
                 .ToList();

                var response = new GetDoctorMonthlyWorkReportResponse
                {
                    YearMonth = parameters.YearMonth,
                    Year = parameters.Year,
                    Month = parameters.Month,
                    PersianDateString = $"{parameters.Year}/{parameters.Month:D2}",
                    DoctorName = doctor.Name,
                    Data = receptions
                };

                return response;
            }
            catch
            {
                return null;
            }
        }

        public async Task<GetAssistantMonthlyWorkReportResponse> GetAssistantMonthlyWorkReport(GetAssistantSalaryParams parameters, BaseCenterDto centerInfo)
        {
            try
            {
                var month = JalaliDateHelper.GetJalaliMonthRange(parameters.Year, parameters.Month);
                var AssistantName = await context.User.Where(d => d.Id == parameters.SearchAssistantsId).Select(d => new { d.Id, Name = d.FirstName + " " + d.LastName }).FirstOrDefaultAsync();
                var doneServices = await context.DoneService.Where(r => r.Reception.AssistantId == parameters.SearchAssistantsId).ToListAsync();

                if (AssistantName is null)
                {
                    throw new InvalidOperationException("Assistant not found");
                }

                var attendances = await context.Attendance
                    .Where(a => a.UserId == parameters.SearchAssistantsId
                             && a.Date >= month.StartDate && a.Date <= month.EndDate)
                    .GroupBy(a => a.Date)
                    .ToListAsync();

                int GetTotalWorkedHour(DateTime date)
                {
                    var dayAttendances = attendances.FirstOrDefault(x => x.Key.Date == date.Date);
                    if (dayAttendances == null)
                    {
                        return 0;
                    }
                    return dayAttendances.Sum(x => x.TotalWorkedHours());
                }

                var receptions = doneServices
                 .Where(r => r.CreateDate.Date >= month.StartDate
                          && r.CreateDate.Date <= month.EndDate
                          && r.Reception.AssistantId == parameters.SearchAssistantsId)
                 .GroupBy(r => r.CreateDate.Date)
                 .Select(x => new GetAssistantMonthlyWorkReportResponse.ListDto()
                 {
                     ReceptionDate = x.Key,
                     TotalWorkedHour = GetTotalWorkedHour(x.Key),
                     ServiceCost = x.Sum(x => x.ServiceCost),
                     AssistantShareAmount = x.SelectMany(d => d.DoneServiceUsers).Sum(s => s.UserShareAmount ?? 0),
                 })
                 .ToList();

                var response = new GetAssistantMonthlyWorkReportResponse
                {
                    YearMonth = parameters.YearMonth,
                    Year = parameters.Year,
                    Month = parameters.Month,
                    PersianDateString = $"{parameters.Year}/{parameters.Month:D2}",
                    AssistantName = AssistantName.Name,
                    Data = receptions
                };

                return response;
            }
            catch
            {
                return null;
            }
        }

        public async Task<List<GetAssistantSalarySummaryResponse>> GetAssistantSalarySummaryReport(GetAssistantSalarySummaryRequest request, BaseCenterDto centerInfo)
        {
            var query = context.Reception
                .Where(x => x.CreateDate >= request.From.Value.Date && x.CreateDate <= request.To.Value.Date
                    && x.AssistantId.HasValue
                    && x.DoneServices.Where(d => d.DoneServiceUsers.Where(u => u.AssistantId == x.AssistantId).Count() > 0).Count() > 0)
                .GroupBy(x => new { x.AssistantId, x.Assistant.NationalCode })
                .Select(item => new GetAssistantSalarySummaryResponse
                {
                    AssistantId = item.Key.AssistantId,
                    NationalCode = item.Key.NationalCode,
                    AssistantName = item.First().Assistant.FirstName + " " + item.First().Assistant.LastName,
                    DefaultReceptionCount = item.Where(r => r.ReceptionStateId == 1).Count(),
                    AssistantServiceCount = item.Sum(r => r.DoneServices.Where(d => d.DoneServiceUsers.Where(u => u.AssistantId == item.Key.AssistantId).Count() > 0).Sum(d => d.ServiceCount)),
                    AssistantServiceCost = item.Sum(r => r.DoneServices.Where(d => d.DoneServiceUsers.Where(u => u.AssistantId == item.Key.AssistantId).Count() > 0).Sum(d => d.ServiceCost)),
                    AssistantReceptionCount = item.Count(),
                    AssistantPrice = item.Count(r => r.DoneServices.Where(d => d.DoneServiceUsers.Where(u => u.AssistantId == item.Key.AssistantId).Count() > 0).Count() > 0),
                })
                .OrderByDescending(item => item.AssistantId)
                .ToList();

            return query;
        }

        public async Task<List<GetCenterBankAccountRulesReportResponse>> GetCenterBankAccountRulesReport(GetCenterBankAccountRulesReportRequest request, BaseCenterDto centerInfo)
        {
            var result = await context.CenterBankAccountRules.Where(x => x.CenterId == (request.CenterId ?? centerInfo.CenterId)
            && (request.LowerLimit == null || x.RequestedAmount >= request.LowerLimit.Value)
            && (request.UpperLimit == null || x.RequestedAmount <= request.UpperLimit.Value)).Select(x => new GetCenterBankAccountRulesReportResponse
            {
                CenterBankAccountRuleId = x.Id,
                BankCardId = x.BankCardId,
                LowerLimit = x.LowerLimit,
                UpperLimit = x.UpperLimit,
                SourceAccount = x.BankCard.Number,
                ToAccount = x.BankAccountNumber.Number,
                MaxRequestCountPerDay = x.MaxRequestCountPerDay,
                RequestButton = x.RequestButton,
                IsActive = x.IsActive,
                RequestedAmount = x.RequestedAmount,
                IsRequestableAmount = x.IsRequestableAmount,
                Description = x.Description
            }).ToListAsync();

            return result;
        }


        public async Task<List<GetCenterBankAccountRulesReportResponse>> GetCenterBankCardRulesReport(GetCenterBankCardRulesReportRequest request, BaseCenterDto centerInfo)
        {
            var result = await context.CenterBankAccountRules.Where(x => x.CenterId == (request.CenterId ?? centerInfo.CenterId)
            && (request.LowerLimit == null || x.RequestedAmount >= request.LowerLimit.Value)
            && (request.UpperLimit == null || x.RequestedAmount <= request.UpperLimit.Value)).Select(x => new GetCenterBankAccountRulesReportResponse
            {
                CenterBankAccountRuleId = x.Id,
                BankCardId = x.BankCardId,
                LowerLimit = x.LowerLimit,
                UpperLimit = x.UpperLimit,
                SourceAccount = x.BankCard.Number,
                ToAccount = x.BankAccountNumber.Number,
                MaxRequestCountPerDay = x.MaxRequestCountPerDay,
                RequestButton = x.RequestButton,
                IsActive = x.IsActive,
                RequestedAmount = x.RequestedAmount,
                IsRequestableAmount = x.IsRequestableAmount,
                Description = x.Description
            }).ToListAsync();

            return result;
        }
    }

}
