/*
 * Builds a reception report split by calendar day and work shift for the current center.
 * Receptions pass through the shared reception report filter and are loaded with their done
 * services and related people. Each one is matched in memory to a shift by the time of day it was
 * created. Day-and-shift groups become the listed rows, and shift-name groups become per-shift
 * totals and grand totals.
 */
using AutoMapper;
using DNTPersianUtils.Core;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs;
using VelraNo.Application.DTOs.Requests;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using System.Dynamic;

namespace VelraNo.Infrastructure.Services;

public partial class ReportService : IReportService, IScopedDependency
{
    public async Task<ReceptionShiftReportPagedList> GetReceptionShiftReportAsync(GetReceptionShiftReportParams request)
    {
        var centerId = _centerService.GetCenterId();
        var query = _context.Receptions.AsQueryable();
        // The request is mapped to the general reception report parameters so the same filtering
        // as the other reception reports applies.
        query = GetReceptionReportsQuery(query, _mapper.Map<GetReceptionReportParams>(request));
        // Shift times are loaded once, untracked, so every reception can be matched against them
        // in memory.
        var dataShift = await _context.ShiftTimes.FilterCenter(centerId).AsNoTracking().ToListAsync();
        query = query.Include(x => x.DoneServices).Include(x => x.Creator).Include(x => x.Assistant).Include(x => x.Doctor.User).AsSplitQuery();
        // This sequence is not materialized, so each later enumeration (the row list and every
        // shift-total pass) reads receptions from the database and matches shifts again.
        var result = query.AsEnumerable()
            .Select(x =>
            {
                var time = x.CreateDate.TimeOfDay;
                // The first matching shift wins when shifts overlap; no match gives a null shift,
                // a fixed fallback name and a null ShiftId.
                var shift = dataShift.FirstOrDefault(s =>
                {
                    // When From is after UpTo the shift crosses midnight: From 22:00, UpTo 06:00
                    // matches 23:30 and 03:00 but not 12:00. If From equals UpTo, the first branch
                    // never matches.
                    if (s.From <= s.UpTo)
                        return time >= s.From && time < s.UpTo;
                    else // شیفت شبانه
                        return time >= s.From || time < s.UpTo;
                });
                return new
                {
                    Item = x,
                    Day = x.CreateDate.Date,
                    ShiftName = shift?.Name ?? "نامشخص",
                    ShiftId = shift?.Id
                };
            });
        // Assistant, doctor and creator come from the first reception in each group only, while
        // amounts are summed over all of them.
        var dayShiftRows = result.GroupBy(x => new { x.Day, x.ShiftId, x.ShiftName })
            .Select(g => new ReceptionShiftReportResponse
            {
                AssistantFullName = g.First().Item.Assistant != null
                        ? $"{g.First().Item.Assistant.FirstName} {g.First().Item.Assistant.LastName}"
                        : string.Empty,
                AssistantId = g.First().Item.AssistantId,
                DoctorFullName = g.First().Item.Doctor != null
                        ? $"{g.First().Item.Doctor.User.FirstName} {g.First().Item.Doctor.User.LastName}"
                        : string.Empty,
                DoctorId = g.First().Item.DoctorId,
                CreatorId = g.First().Item.CreatorId,
                CreatorFullName = g.First().Item.Creator != null
                        ? $"{g.First().Item.Creator.FirstName} {g.First().Item.Creator.LastName}"
                        : string.Empty,
                PatientShare = g.Sum(z => z.Item.DoneServices.Sum(x => x.PatientShare)),
                SupplemetInuranceShareAmount = g.Sum(z => z.Item.DoneServices.Sum(x => x.SupplementInsuranceShareAmount)),
                Payable = g.Sum(z => z.Item.PayAble),
                CenterDiscount = g.Sum(z => z.Item.CenterDiscount),
                ServiceDiscount = g.Sum(z => z.Item.ServiceDiscount),
                DoctorDiscount = g.Sum(z => z.Item.DoctorDiscount),
                Paid = g.Sum(z => z.Item.Paid),
                InsuranceShare = g.Sum(z => z.Item.InsuranceShare),
                ShiftName = g.Key.ShiftName,
                Date = g.Key.Day
            }).OrderBy(x => x.Date);

        // Totals group by shift name alone, so shifts with the same name merge across days and
        // IDs; Discount adds service, doctor and center discounts.
        var shiftTotals = result.GroupBy(x => new { x.ShiftName }).Select(g => new
        {
            g.Key.ShiftName,
            Paid = g.Sum(z => z.Item.Paid),
            InsuranceShare = g.Sum(z => z.Item.InsuranceShare),
            PatientShare = g.Sum(x => x.Item.DoneServices.Sum(z => z.PatientShare)),
            Payable = g.Sum(z => z.Item.PayAble),
            SupplemetInuranceShareAmount = g.Sum(z => z.Item.DoneServices.Sum(x => x.SupplementInsuranceShareAmount)),
            Discount = g.Sum(z => z.Item.ServiceDiscount) + g.Sum(z => z.Item.DoctorDiscount) + g.Sum(z => z.Item.CenterDiscount)
        });

        // Grand totals cover only Paid, InsuranceShare and Discount, summed over the per-shift
        // totals.
        return new ReceptionShiftReportPagedList
        {
            List = dayShiftRows.ToList(),
            ExtraData = new
            {
                Details = shiftTotals.Select(x => new { ShiftName = x.ShiftName, x.Paid, x.InsuranceShare, x.PatientShare, x.Payable, x.SupplemetInuranceShareAmount, Discount = x.Discount }).ToList(),
                Paid = shiftTotals.Sum(x => x.Paid),
                InsuranceShare = shiftTotals.Sum(x => x.InsuranceShare),
                Discount = shiftTotals.Sum(x => x.Discount)
            },
        };
    }
}
