/*
 * Builds a per-customer sales summary for one center over a date range, comparing dates by day so
 * both ends are inclusive. Material costs from receptions are grouped by patient, and sale factors
 * are grouped by the pair of patient and accounting person. One detail row is then added for each
 * distinct patient and one for each accounting person, each with an opening balance from
 * GetBalanceBeforeAsync. Patient names come from one dictionary query, while accounting person
 * names are fetched one at a time through GetPersonName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.DTOs.Requests.SaleFactors;
using DNTPersianUtils.Core;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.MaterialSale;

namespace VelraNo.Infrastructure.Services
{
    public partial class SaleFactorService : ISaleFactorService, IScopedDependency
    {
        public async Task<SalesOverviewByCustomerResponse> SalesOverviewByCustomerAsync(SalesOverviewRequest request)
        {
            // The same center scopes both queries: here by explicit clinic and office checks on
            // the reception, and later through FilterCenter on the sale factors.
            var centerInfo = _centerService.GetCenterId();
            var result = await _context.UsedMaterials.AsNoTracking()
                .Where(x => x.Reception.ClinicId == centerInfo.ClinicId && x.Reception.OfficeId == centerInfo.OfficeId
                                                                        && x.Reception.ReceptionDate.Date >=
                                                                        request.From.Date &&
                                                                        x.Reception.ReceptionDate.Date <=
                                                                        request.UpTo.Date)
                .Select(x => new
                {
                    PatientId = x.Reception.PatientId,
                    MaterialCost = x.MaterialCost
                }).ToListAsync();

            // Grouping runs in memory on the materialised rows, so the database only returns
            // patient id and cost pairs.
            var materialPatientGroups = result.GroupBy(x => x.PatientId).ToList();

            var saleFactor = await _context.SaleFactors.FilterCenter(centerInfo).AsNoTracking()
                .Where(x => (x.AccountingPersonId.HasValue || x.PatientId.HasValue) &&
                            x.SaleDate.Date >= request.From.Date && x.SaleDate.Date <= request.UpTo.Date)
                .Select(x => new
                {
                    x.PatientId,
                    x.AccountingPersonId,
                    x.Payable,
                    x.Paid,
                    x.Balance
                })
                .OrderBy(x => x.PatientId)
                .ThenBy(x => x.AccountingPersonId)
                .ToListAsync();
            // Factors with neither id set were already excluded by the query, so each group key
            // has at least one of the two ids.
            var saleFactorsPatientGroups = saleFactor.GroupBy(x => new { x.PatientId, x.AccountingPersonId }).ToList();

            var patientIds = materialPatientGroups.Select(x => x.Key)
                .ToList();
            // A patient with both material usage and sale factors is added twice here; the
            // Distinct in the loop below yields one row per patient.
            patientIds.AddRange(saleFactorsPatientGroups.Where(x => x.Key.PatientId.HasValue)
                .Select(x => x.Key.PatientId.Value));

            // The id list is sent as a single Contains filter, so all patient names load in one
            // query instead of one per row.
            var patients = await _context.Patients.Where(x => patientIds.Contains(x.Id))
                .Select(x => new
                {
                    x.Id,
                    FullName = x.User.FirstName + " " + x.User.LastName
                }).ToDictionaryAsync(day => day.Id, dto => dto.FullName);
            var response = new SalesOverviewByCustomerResponse();
            foreach (var patientId in patientIds.Distinct())
            {
                var ids = materialPatientGroups.Where(x => x.Key == patientId).SelectMany(x => x);
                var materialSaleAmount = ids.Sum(m => m.MaterialCost);

                var sales = saleFactorsPatientGroups
                    .Where(x => x.Key.PatientId.HasValue && x.Key.PatientId == patientId)
                    .SelectMany(x => x);
                var saleFactorSaleAmount = sales.Sum(m => m.Payable);
                var saleFactorPaidAmount = sales.Sum(f => f.Paid);

                // Material cost is counted as both sold and paid. For example, material 100 with
                // factors payable 300 and paid 200 gives SaleAmount 400 and PaidAmount 300.
                var customerResponse = new SalesOverviewByCustomerResponse.Detail
                {
                    Id = patientId,
                    CustomerName = patients[patientId],
                    BalanceAtStart = await GetBalanceBeforeAsync(request.From, patientId: patientId),
                    SaleAmount = materialSaleAmount + saleFactorSaleAmount,
                    PaidAmount = saleFactorPaidAmount + materialSaleAmount,
                };
                response.List.Add(customerResponse);
            }

            // Only groups with an accounting person take part, and Distinct collapses groups that
            // share a person but differ by patient.
            var accountingPersonIds = saleFactorsPatientGroups
                .Where(x => x.Key.AccountingPersonId.HasValue)
                .Select(y => y.Key.AccountingPersonId!.Value)
                .Distinct();

            foreach (var accPersonId in accountingPersonIds)
            {
                var sales = saleFactorsPatientGroups
                    .Where(x => x.Key.AccountingPersonId == accPersonId)
                    .SelectMany(x => x);
                var sfSaleAmount = sales.Sum(f => f.Payable);
                var sfPaidAmount = sales.Sum(f => f.Paid);
                // A minimal SaleFactorDetail carrying only the accounting person id is built so
                // the existing name lookup can be reused. It is awaited once per person.
                var name =
                    await GetPersonName(new SaleFactorDetail
                    {
                        Factor = new() { AccountingPersonId = accPersonId }
                    });
                // Id holds the accounting person id here, while patient rows hold a patient id in
                // the same field.
                var customerResponse = new SalesOverviewByCustomerResponse.Detail
                {
                    Id = accPersonId,
                    CustomerName = name,
                    BalanceAtStart = await GetBalanceBeforeAsync(request.From, accountingPersonId: accPersonId),
                    SaleAmount = sfSaleAmount,
                    PaidAmount = sfPaidAmount,
                };
                response.List.Add(customerResponse);
            }

            return response;
        }
    }
}
