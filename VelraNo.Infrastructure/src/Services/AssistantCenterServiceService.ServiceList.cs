/*
 * Lists the center services an assistant is assigned in one clinic and office, each with that
 * assistant's financial share for every shift. The method first checks that the assistant id
 * belongs to some user, then loads the assistant's cost rows for the clinic and office into
 * memory. It then builds a query over center service details that is limited to those rows'
 * service detail ids, and adds optional filters by service detail id, title and custom id. After
 * the query runs, each detail is mapped in memory, with five cost members taken from the matching
 * cost row, and duplicates by service detail id are dropped.
 */
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using VelraNo.Application;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Helpers;
using System.Collections.Generic;
using VelraNo.Application.Exceptions;
using VelraNo.Application.DTOs.Requests.Assistant;
using VelraNo.Application.DTOs.Responses.Assitant;
using VelraNo.Domain.Entities.CenterService;
using System;
using AutoMapper;

namespace VelraNo.Infrastructure.Services
{
    public partial class AssistantCenterServiceService : IAssistantCenterServiceService, IScopedDependency
    {



        /// <summary>
        /// Returns an empty sequence when the assistant has no cost rows for this clinic and
        /// office, because the Contains filter below then matches nothing. An assistant id that
        /// matches no user throws instead. Everything runs against the class's _context, in two
        /// database round trips for rows plus the split queries for the includes.
        /// </summary>
        public async Task<IEnumerable<GetAssistantCenterServiceResponse>> GetServicesAsync(GetAssistantCenterServiceIdParams parameters)
        {
            // Must come first, since every later step reads members of parameters.
            Ensure.ArgumentNotNull(parameters, nameof(parameters));



            // AllAsync with a not-equal test is true only when no user has this id, and also when
            // the Users table is empty. In either case a BadRequestException is thrown. This only
            // checks that the id exists; it does not check the user's role.
            if (await _context.Users.AllAsync(x => x.Id != parameters.AssistantId))
                throw new BadRequestException("کد دستیار صحیح نمی باشد");


            // Projecting to an anonymous type and materializing it gives one list that serves two
            // purposes. EF translates its ServiceDetailId values into a list filter inside the
            // next SQL query. The same list is also searched in memory for each result's cost
            // members. Several rows may share a ServiceDetailId; later lookups use only the first
            // one in list order.
            var assistantCenterServiceDetails = await _context.AssistantCenterServices
                                                                .Where(x => x.AssistantId == parameters.AssistantId
                                                                            && x.ClinicId == parameters.ClinicId
                                                                            && x.OfficeId == parameters.OfficeId)
                                                                .Select(x => new
                                                                {
                                                                    x.Id,
                                                                    x.ServiceDetailId,
                                                                    x.AssistantFinancialAmount,
                                                                    x.AssistantFinancialPercent,
                                                                    x.HolidayAssistantFinancialAmount,
                                                                    x.HolidayAssistantFinancialPercent,
                                                                    x.MorningAssistantFinancialPercent,
                                                                    x.MorningAssistantFinancialAmount,
                                                                    x.EveningAssistantFinancialPercent,
                                                                    x.EveningAssistantFinancialAmount,
                                                                    x.NightAssistantFinancialPercent,
                                                                    x.NightAssistantFinancialAmount,
                                                                    x.CalculationBasisPercent

                                                                }).ToListAsync();

            // The filtered ThenInclude loads only the custom ids of this clinic and office, so
            // ServiceDetailCustomIds on each result holds only those entries. AsSplitQuery sends a
            // separate SQL statement for each included collection, which avoids multiplying rows
            // across Teeth and custom ids. AsNoTracking fits a read-only listing. Nothing runs
            // yet: the filters added below become part of the same SQL, which executes at
            // ToListAsync.
            var data = _context.CenterServiceDetails
                                             .Include(x => x.ServiceDetail).ThenInclude(p => p.ServiceDetailCustomIds.Where(c => c.ClinicId == parameters.ClinicId && c.OfficeId == parameters.OfficeId))
                                             .Include(x => x.Office)
                                             .Include(x => x.Clinic)
                                             .Include(x => x.InsuranceFunds).ThenInclude(x => x.Insurance)
                                             .Include(x => x.Teeth)
                                             .Where(x => assistantCenterServiceDetails.Select(s => s.ServiceDetailId).Contains(x.ServiceDetailId)
                                                         && x.ClinicId == parameters.ClinicId
                                                          && x.OfficeId == parameters.OfficeId
                                                          && !x.IsDelete)
                                             .AsNoTracking()
                                             .AsSplitQuery()
                                             .AsQueryable();
            // A null ServiceDetailId skips this filter. Otherwise the results narrow to that one
            // service detail, which still has to be among the assistant's cost rows.
            if (parameters.ServiceDetailId != null)
                data = data.Where(x => x.ServiceDetailId == parameters.ServiceDetailId);


            // A null, empty or whitespace-only title is treated as no filter. Otherwise Contains
            // becomes a substring match in SQL, so case and accent handling follow the database's
            // collation.
            if (!string.IsNullOrWhiteSpace(parameters.Title))
                data = data.Where(x => x.ServiceDetail.Title.Contains(parameters.Title));

            // This Any runs in SQL over all the service detail's custom ids, not only the loaded
            // ones, so it is limited to the custom ids of this clinic and office as well.
            if (parameters.CustomCenterServiceId is not null)
                data = data.Where(x => x.ServiceDetail.ServiceDetailCustomIds.Any(c => c.CustomId == parameters.CustomCenterServiceId && c.ClinicId == parameters.ClinicId && c.OfficeId == parameters.OfficeId));


            // The rows are materialized first because the cost members search
            // assistantCenterServiceDetails, which is an in-memory list. Inside each nested Select
            // lambda, x is the cost row, not the center service detail, because the inner
            // parameter shadows the outer one. Each of the five cost members repeats the same
            // lookup and copies only its own shift's amount and percent, together with the shared
            // CalculationBasisPercent. A member is null when no cost row matches. CustomCode and
            // CustomTitle both read the first loaded custom id for this clinic and office, and
            // both are null when none exists. If, say, two center service details share
            // ServiceDetailId 7, both are mapped, but DistinctBy keeps only the first. The query
            // has no OrderBy, so which of the two survives is not fixed.
            return (await data.ToListAsync())
                              .Select(x => new GetAssistantCenterServiceResponse{
                                 Tooth=x.Teeth,
                                 OfficeId = x.OfficeId,
                                 OfficeName = x.Office?.Title,
                                 ClinicId = x.ClinicId,
                                 ClinicName = x.Clinic?.Name,
                                 Id = x.Id,
                                 // A center service detail's price is its ServiceCost; no entity holds variety details, an Iran code,
                                 // show title/code or a calculation basis id, so those members stay unset.
                                 Price = x.ServiceCost,
                                 Code = x.ServiceDetail.NationalCode,
                                 CustomCode = x.ServiceDetail.ServiceDetailCustomIds.FirstOrDefault(s => s.ClinicId == parameters.ClinicId && s.OfficeId == parameters.OfficeId)?.CustomId,
                                 CustomTitle = x.ServiceDetail.ServiceDetailCustomIds.FirstOrDefault(s => s.ClinicId == parameters.ClinicId && s.OfficeId == parameters.OfficeId)?.CustomName,
                                 ServiceDetailCustomIds = x.ServiceDetail.ServiceDetailCustomIds,
                                 ServiceDetailId = x.ServiceDetail.Id,
                                 ServiceDetailTitle = x.ServiceDetail.Title,
                                 InsuranceId = x.InsuranceFunds?.Id,
                                 InsuranceName = x.InsuranceFunds?.Insurance?.Name,
                                 EveningAssistantFinancial = assistantCenterServiceDetails.Where(a => a.ServiceDetailId == x.ServiceDetailId)
                                                                                          .Select(x => new AssistantCenterServiceCostResponse
                                                                                          {
                                                                                              Id = x.Id,
                                                                                              ServiceDetailId = x.ServiceDetailId,
                                                                                              AssistantFinancialAmount = x.EveningAssistantFinancialAmount,
                                                                                              AssistantFinancialPercent = x.EveningAssistantFinancialPercent,
                                                                                              CalculationBasisPercent = x.CalculationBasisPercent
                                                                                          }).FirstOrDefault(),

                                 NightAssistantFinancial = assistantCenterServiceDetails.Where(a => a.ServiceDetailId == x.ServiceDetailId)
                                                                                       .Select(x => new AssistantCenterServiceCostResponse
                                                                                       {
                                                                                           Id = x.Id,
                                                                                           ServiceDetailId = x.ServiceDetailId,
                                                                                           AssistantFinancialAmount = x.NightAssistantFinancialAmount,
                                                                                           AssistantFinancialPercent = x.NightAssistantFinancialPercent,
                                                                                           CalculationBasisPercent = x.CalculationBasisPercent
                                                                                       }).FirstOrDefault(),

                                 MorningAssistantFinancial = assistantCenterServiceDetails.Where(a => a.ServiceDetailId == x.ServiceDetailId)
                                                                                           .Select(x => new AssistantCenterServiceCostResponse
                                                                                           {
                                                                                               Id = x.Id,
                                                                                               ServiceDetailId = x.ServiceDetailId,
                                                                                               AssistantFinancialAmount = x.MorningAssistantFinancialAmount,
                                                                                               AssistantFinancialPercent = x.MorningAssistantFinancialPercent,
                                                                                               CalculationBasisPercent = x.CalculationBasisPercent
                                                                                           })
                                                                                           .FirstOrDefault(),


                                 HolidayAssistantFinancial = assistantCenterServiceDetails.Where(a => a.ServiceDetailId == x.ServiceDetailId)
                                                                                              .Select(x => new AssistantCenterServiceCostResponse
                                                                                              {
                                                                                                  Id = x.Id,
                                                                                                  ServiceDetailId = x.ServiceDetailId,
                                                                                                  AssistantFinancialAmount = x.HolidayAssistantFinancialAmount,
                                                                                                  AssistantFinancialPercent = x.HolidayAssistantFinancialPercent,
                                                                                                  CalculationBasisPercent = x.CalculationBasisPercent
                                                                                              })
                                                                                              .FirstOrDefault(),


                                 AssistantFinancial = assistantCenterServiceDetails.Where(a => a.ServiceDetailId == x.ServiceDetailId)
                                                                                  .Select(x => new AssistantCenterServiceCostResponse
                                                                                  {
                                                                                      Id = x.Id,
                                                                                      ServiceDetailId = x.ServiceDetailId,
                                                                                      AssistantFinancialAmount = x.AssistantFinancialAmount,
                                                                                      AssistantFinancialPercent = x.AssistantFinancialPercent,
                                                                                      CalculationBasisPercent = x.CalculationBasisPercent
                                                                                  })
                                                                                  .FirstOrDefault(),



                              })
                              .DistinctBy(x => x.ServiceDetailId)
                              .ToList();
        }
    }
}
