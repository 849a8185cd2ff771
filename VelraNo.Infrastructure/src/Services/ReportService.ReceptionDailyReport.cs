/*
 * Builds a daily reception summary by taking the shared filtered reception query, loading a narrow
 * projection of creator, doctor and paid amount, then grouping those rows in memory by each doctor
 * and creator pair to count receptions and total the amounts received.
 */
#nullable disable
using AutoMapper;
using AutoMapper.QueryableExtensions;
using DNTCommon.Web.Core;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using HtmlToOpenXml;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Doctor;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Domain.Entities;
using VelraNo.Persistence;
using System.Linq.Expressions;
using DNTPersianUtils.Core;
using Microsoft.EntityFrameworkCore.Internal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using VelraNo.Application.DTOs.Responses.Doctor;
using VelraNo.Application.DTOs.Responses.Reception;
using Dapper;
using System.Text.Json;
using System.Threading;
using VelraNo.Infrastructure.Services;
using System.Diagnostics.CodeAnalysis;
using System.Reflection.Metadata;
using DocumentFormat.OpenXml;

namespace VelraNo.Infrastructure.Services;

public partial class ReportService : IReportService, IScopedDependency
{
    public async Task<GetReceptionDailyReportResponseDto> GetReceptionDailyReport(GetReceptionReportParams request)
    {
        // GetReceptionReportsQuery applies the request's filters, and this method adds only
        // ordering, projection and grouping.
        var query = GetReceptionReportsQuery(request);

        // Only ids, full names and Paid are fetched; the query runs with CancellationToken.None,
        // so the caller cannot cancel it.
        var data = await query
            .OrderByDescending(x => x.ReceptionDate)
            .Select(x => new
            {
                x.CreatorId,
                x.DoctorId,
                Creator = x.Creator.FirstName + " " + x.Creator.LastName,
                Doctor = x.Doctor.User.FirstName + " " + x.Doctor.User.LastName,
                Paid = x.Paid
            })
            .ToListAsync(CancellationToken.None);

        // Receptions with a null DoctorId form their own group and report DoctorId 0. For example,
        // three receptions by one creator for one doctor paying 100, 200 and 0 give Count 3 and
        // ReceivedAmount 300, and the names come from the newest row.
        var result = data.GroupBy(x => new { x.DoctorId, x.CreatorId })
            .Select(x => new GetReceptionDailyReportResponseDto.GetReceptionDailyReportResponseDetailDto()
            {
                CreatorId = x.Key.CreatorId,
                DoctorId = x.Key.DoctorId.GetValueOrDefault(),
                CreatorFullName = x.First().Creator,
                DoctorFullName = x.First().Doctor,
                Count = x.Count(),
                ReceivedAmount = x.Sum(p => p.Paid),
            }).ToList();

        // When no receptions match, List is empty rather than null.
        return new GetReceptionDailyReportResponseDto()
        {
            List = result
        };
    }
}
