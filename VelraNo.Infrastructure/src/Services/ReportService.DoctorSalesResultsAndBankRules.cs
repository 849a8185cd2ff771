/*
 * Builds four read-only reports for a partial report service from the shared `_context` database
 * context: per-service sale figures for one doctor, counts of receptions split by visit status,
 * and two listings of a center's bank-account rules. Each method runs one query from its request
 * and returns the projected list. None writes to the context, and none depends on another having
 * run first.
 */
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
    public partial class ReportService : IReportService, IScopedDependency
    {
        /// <summary>
        /// Returns one row per center service detail sold under receptions in a date window,
        /// matched to a doctor by comparing the doctor user's national code with the request's
        /// center id as text.
        /// </summary>
        public async Task<List<GetDoctorSaleFactorReportResponse>> GetDoctorSaleFactorReport(GetSaleFactorReportParameters request)
        {

            // The window runs from the date part of `request.From` through today's date. Items
            // whose service detail has a parent and a zero cost count as free. Their count is
            // added to `SaleCount` on top of the group total. Example: 3 paid items costing 300
            // plus 2 free ones give SaleCount 5 + 2 = 7, FreeServiceCount 2 and UnitPrice 300 / 5
            // = 60. The second UnitPrice term always adds 0, because the free items' summed cost
            // is zero.
            var response = await _context.DoneServices
                .Where(x => x.ReceptionId != null &&
                request.From.Value.Date <= x.CreateDate.Date &&
                x.CreateDate.Date <= DateTime.Now.Date &&
                x.Reception.Doctor.User.NationalCode == request.CenterId.ToString())
                .GroupBy(x => x.CenterServiceDetailId)
                .Select(x => new GetDoctorSaleFactorReportResponse()
                {
                    ServiceName = x.FirstOrDefault().CenterServiceDetail.ServiceDetail.Title,
                    SaleCount = x.Sum(x => x.Count) + x.Where(x => x.CenterServiceDetail.ServiceDetail.ParentId != null &&
                     x.ServiceCost == 0).Sum(x => x.Count),
                    FreeServiceCount = x.Where(x => x.CenterServiceDetail.ServiceDetail.ParentId != null &&
                     x.ServiceCost == 0).Sum(x => x.Count),
                    UnitPrice = x.Sum(x => x.ServiceCost) / x.Sum(x => x.Count) + (x.Where(x => x.CenterServiceDetail.ServiceDetail.ParentId != null &&
               x.ServiceCost == 0).Sum(x => x.Count) == 0 ? 0 : x.Where(x => x.CenterServiceDetail.ServiceDetail.ParentId != null &&
               x.ServiceCost == 0).Sum(x => x.ServiceCost) / x.Where(x => x.CenterServiceDetail.ServiceDetail.ParentId != null &&
               x.ServiceCost == 0).Sum(x => x.Count)),
                    TotalServiceDetailCost = x.Sum(x => x.ServiceCost),
                    TotalPatientDiscount = x.Sum(x => x.Discount) + 0,
                    TotalServiceCost = x.Sum(x => x.ServiceCost) + 0
                }).ToListAsync();

            // Groups whose summed sale count is zero are dropped after the query has run, in
            // memory.
            response = response.Where(x => x.SaleCount != 0).ToList();

            return response;
        }

        /// <summary>
        /// Counts receptions by whether the patient was visited, giving at most two rows.
        /// </summary>
        public async Task<List<GetReceptionResultReportResponseDto>> GetReceptionResultStatusReport(GetReceptionResultReportParams request, BaseCenterDto centerInfo)
        {
            List<int> centerIds = new();
            int?[] contractIds;

            // A missing or zero center id stands for every clinic, so all clinic ids are loaded.
            if (request.CenterId is not null && request.CenterId != 0) { centerIds.Add(request.CenterId.Value); }
            else centerIds = await _context.Clinics.Select(x => x.Id).ToListAsync();

            // A contract-type filter is only built when a nonzero type id is given. Type id 1
            // takes every insurance contract. Any other id keeps contracts whose span overlaps the
            // open interval from `beginValue` to `endValue`.
            if (request.PersonContractedTypeId is not null && request.PersonContractedTypeId != 0)
            {
                contractIds = await _context.InsuranceContracts
        .Where(x => request.PersonContractedTypeId == 1 || x.CreateDate < request.endValue && request.beginValue < x.EndDate)
        .Select(x => (int?)x.ContractType).ToArrayAsync();
            }
            else
            {
                // A null value here marks that no contract-type filter was requested.
                contractIds = null;
            }

            // The matching receptions are loaded in full so that the grouping below runs in
            // memory.
            var response = await _context.Receptions.Where(x => request.CenterId == null || request.CenterId == 0 || centerIds.Contains(x.ClinicId.Value) &&
                 request.beginValue < x.CreateDate && x.CreateDate < request.endValue &&
                 (request.PersonContractedTypeId == null || request.PersonContractedTypeId == 0 || contractIds.Contains((int?)x.InsuranceContract.ContractType)) ||
                 request.CenterId == null || request.CenterId == 0 || centerIds.Contains(x.ClinicId.Value) &&
                 request.beginValue < x.CreateDate && x.CreateDate < request.endValue).ToListAsync();

            // Visited receptions get key 1 and the rest key 2, each mapped to its own label. A
            // status with no receptions yields no row, and an empty result gives an empty list.
            var groupedData = response.GroupBy(r => r.IsVisited ? 1 : 2)
                    .Select(group => new GetReceptionResultReportResponseDto()
                    {
                        ResultState = group.Key == 1 ? "حضور" : group.Key == 2 ? "عدم حضور" : null,
                        ReceptionStateCount = group.Count()
                    })
                    .ToList();

            return groupedData;
        }

        /// <summary>
        /// Lists the bank-account rules of one center. The request's center id is used when set,
        /// and otherwise the caller's center from `centerInfo`.
        /// </summary>
        public async Task<List<GetCenterBankAccountRulesReportResponse>> GetCenterBankAccountRulesReport(GetCenterBankAccountRulesReportRequest request, BaseCenterDto centerInfo)
        {
            // The request's lower and upper limits bound the rule's requested amount inclusively,
            // not its own limit fields. A null limit leaves that side open. Example: LowerLimit
            // 100 with no UpperLimit keeps rules whose RequestedAmount is 100 or more.
            var result = await _context.CenterBankAccountRules.Where(x => x.CenterId == (request.CenterId ?? centerInfo.CenterId)
            && (request.LowerLimit == null || x.RequestedAmount >= request.LowerLimit.Value)
            && (request.UpperLimit == null || x.RequestedAmount <= request.UpperLimit.Value)).Select(x => new GetCenterBankAccountRulesReportResponse
            {
                CenterBankAccountRuleId = x.Id,
                BankCardId = x.BankCardId,
                LowerLimit = x.LowerLimit,
                UpperLimit = x.UpperLimit,
                SourceAccount = x.BankCard.AccountNumber,
                ToAccount = x.BankAccountNumber.AccountNumber,
                MaxRequestCountPerDay = x.MaxRequestCountPerDay,
                RequestButton = x.RequestButton,
                IsActive = x.IsActive,
                RequestedAmount = x.RequestedAmount,
                IsRequestableAmount = x.IsRequestableAmount,
                Description = x.Description
            }).ToListAsync();

            return result;
        }


        /// <summary>
        /// Runs the same center, amount-range filter and projection over the same rule set as the
        /// account-rules report. Only the request type differs, so rows and results match for equal
        /// inputs.
        /// </summary>
        public async Task<List<GetCenterBankAccountRulesReportResponse>> GetCenterBankCardRulesReport(GetCenterBankCardRulesReportRequest request, BaseCenterDto centerInfo)
        {
            var result = await _context.CenterBankAccountRules.Where(x => x.CenterId == (request.CenterId ?? centerInfo.CenterId)
            && (request.LowerLimit == null || x.RequestedAmount >= request.LowerLimit.Value)
            && (request.UpperLimit == null || x.RequestedAmount <= request.UpperLimit.Value)).Select(x => new GetCenterBankAccountRulesReportResponse
            {
                CenterBankAccountRuleId = x.Id,
                BankCardId = x.BankCardId,
                LowerLimit = x.LowerLimit,
                UpperLimit = x.UpperLimit,
                SourceAccount = x.BankCard.AccountNumber,
                ToAccount = x.BankAccountNumber.AccountNumber,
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
