/*
 * Builds the data for a printable reception report and passes a paged done-services report request
 * through to the repository. The print method loads the printable reception items first. It then
 * makes four getReceptionQueries calls that differ only in their last argument and copies each
 * nested result into its own ReportReceipt block of the response. Every call is awaited before the
 * next one starts, so the queries run one after another.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Data.SqlClient;
using AutoMapper;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses.Reception;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Domain.Entities;

namespace VelraNo.Infrastructure.Services
{
    public partial class ReportService: IReportService, IScopedDependency
    {
        /// <summary>
        /// Hands reportParams straight to the repository method of the same name and returns its
        /// paged list as it is; no mapping or post-processing happens at this layer.
        /// </summary>
        public async Task<DoneServicesReportResponsePagedList> GetDynamicReportOffDoneService(PaginationParams reportParams, DoneFilterDto? filters = null)
        {
            return await _repo.GetDynamicReportOffDoneService(reportParams);
        }

        /// <summary>
        /// Assembles the print response from the item list plus four ReportReceipt blocks, each
        /// holding twenty figures taken from one getReceptionQueries result.
        /// </summary>
        public async Task<GetReceptionReportForPrintResponse> GetReceptionReportForPrint(GetReceptionReportParams request)
        {
            // The printable items are fetched first; they are turned into a list only when the
            // response object is built below, so any deferred enumeration of this sequence happens
            // there.
            var items = await GetReceptionReportPrintable(request);
            
            // The four calls share their first four arguments and differ only in the last one, 0
            // to 3. That value picks the figures for measurement, reg, concret and capping in that
            // order. Each call is awaited in turn, so they never overlap.
            var measurements =await getReceptionQueries(1401,2,0,0,0);
            var reg =await getReceptionQueries(1401,2,0,0,1);
            var conc =await getReceptionQueries(1401,2,0,0,2);
            // This result feeds the capping block. Adding another block would need one more call
            // here with the next last-argument value, plus its own mapping below.
            var capp =await getReceptionQueries(1401,2,0,0,3);
            
            // Each query result has five groups, item1 to item5, which go to Sell count, Before
            // count, Current count, Before cost and Current cost. Inside a group the order runs
            // backwards: item4 fills the plain field, item3 Monthly, item2 Yearly and item1 Total.
            // For example, conc.item2.item3 lands in concret.BeforeCountMonthly. All four blocks
            // use this same mapping, so a change to one should be made in the others too.
            return new GetReceptionReportForPrintResponse
            {

                items= items.ToList(),
                measurement = new ReportReceipt
                {
                    SellCount = measurements.item1.item4,
                    SellCountMonthly = measurements.item1.item3,
                    SellCountYearly = measurements.item1.item2,
                    SellCountTotal = measurements.item1.item1,
                    BeforeCount = measurements.item2.item4,
                    BeforeCountMonthly = measurements.item2.item3,
                    BeforeCountYearly = measurements.item2.item2,
                    BeforeCountTotal = measurements.item2.item1,
                    CurrentCount = measurements.item3.item4,
                    CurrentCountMonthly = measurements.item3.item3,
                    CurrentCountYearly = measurements.item3.item2,
                    CurrentCountTotal = measurements.item3.item1,
                    BeforeCost = measurements.item4.item4,
                    BeforeCostMonthly = measurements.item4.item3,
                    BeforeCostYearly = measurements.item4.item2,
                    BeforeCostTotal = measurements.item4.item1,
                    CurrentCost = measurements.item5.item4,
                    CurrentCostMonthly = measurements.item5.item3,
                    CurrentCostYearly = measurements.item5.item2,
                    CurrentCostTotal = measurements.item5.item1,
                 
                },
                reg = new ReportReceipt
                {
                    SellCount = reg.item1.item4,
                    SellCountMonthly = reg.item1.item3,
                    SellCountYearly = reg.item1.item2,
                    SellCountTotal = reg.item1.item1,
                    BeforeCount = reg.item2.item4,
                    BeforeCountMonthly = reg.item2.item3,
                    BeforeCountYearly = reg.item2.item2,
                    BeforeCountTotal = reg.item2.item1,
                    CurrentCount = reg.item3.item4,
                    CurrentCountMonthly = reg.item3.item3,
                    CurrentCountYearly = reg.item3.item2,
                    CurrentCountTotal = reg.item3.item1,
                    BeforeCost = reg.item4.item4,
                    BeforeCostMonthly = reg.item4.item3,
                    BeforeCostYearly = reg.item4.item2,
                    BeforeCostTotal = reg.item4.item1,
                    CurrentCost = reg.item5.item4,
                    CurrentCostMonthly = reg.item5.item3,
                    CurrentCostYearly = reg.item5.item2,
                    CurrentCostTotal = reg.item5.item1,
                },
                concret = new ReportReceipt
                {
                    SellCount = conc.item1.item4,
                    SellCountMonthly = conc.item1.item3,
                    SellCountYearly = conc.item1.item2,
                    SellCountTotal = conc.item1.item1,
                    BeforeCount = conc.item2.item4,
                    BeforeCountMonthly = conc.item2.item3,
                    BeforeCountYearly = conc.item2.item2,
                    BeforeCountTotal = conc.item2.item1,
                    CurrentCount = conc.item3.item4,
                    CurrentCountMonthly = conc.item3.item3,
                    CurrentCountYearly = conc.item3.item2,
                    CurrentCountTotal = conc.item3.item1,
                    BeforeCost = conc.item4.item4,
                    BeforeCostMonthly = conc.item4.item3,
                    BeforeCostYearly = conc.item4.item2,
                    BeforeCostTotal = conc.item4.item1,
                    CurrentCost = conc.item5.item4,
                    CurrentCostMonthly = conc.item5.item3,
                    CurrentCostYearly = conc.item5.item2,
                    CurrentCostTotal = conc.item5.item1,
                },
                capping = new ReportReceipt
                {
                    SellCount = capp.item1.item4,
                    SellCountMonthly = capp.item1.item3,
                    SellCountYearly = capp.item1.item2,
                    SellCountTotal = capp.item1.item1,
                    BeforeCount = capp.item2.item4,
                    BeforeCountMonthly = capp.item2.item3,
                    BeforeCountYearly = capp.item2.item2,
                    BeforeCountTotal = capp.item2.item1,
                    CurrentCount = capp.item3.item4,
                    CurrentCountMonthly = capp.item3.item3,
                    CurrentCountYearly = capp.item3.item2,
                    CurrentCountTotal = capp.item3.item1,
                    BeforeCost = capp.item4.item4,
                    BeforeCostMonthly = capp.item4.item3,
                    BeforeCostYearly = capp.item4.item2,
                    BeforeCostTotal = capp.item4.item1,
                    CurrentCost = capp.item5.item4,
                    CurrentCostMonthly = capp.item5.item3,
                    CurrentCostYearly = capp.item5.item2,
                    CurrentCostTotal = capp.item5.item1,
                },
            };
        }
    }
}
