/*
 * Returns one page of reserve-time rows that are linked to a service device and not soft-deleted.
 * The rows are read without change tracking, sorted by the column named in the request and wrapped
 * in a response object.
 */
using System.Net.Http.Json;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Requests.ServiceDeviceReseveTime;
using VelraNo.Application.DTOs.Responses.ServiceDeviceReserveTime;
using VelraNo.Application.Extensions;
using Microsoft.EntityFrameworkCore;
using RestSharp;
using VelraNo.Persistence;
using Microsoft.IdentityModel.Tokens;
using AutoMapper;
using VelraNo.Persistence.Migrations;
using VelraNo.Domain.Entities;
using VelraNo.Shared;

namespace VelraNo.Infrastructure.Services;

public partial class ServiceDeviceReserveTimeService : IServiceDeviceReserveTimeService, IScopedDependency
{

    #region --------------- reserve time ---------------

    /// <summary>
    /// Rows with a null ServiceDeviceId are filtered out, so reserve times not tied to any device
    /// never appear in the result.
    /// </summary>
    public async Task<GetServiceDeviceReserveTimeResponse> GetServiceDeviceReserveTimes(GetServiceDeviceReserveTimeRequest request)
    {
        var response=new GetServiceDeviceReserveTimeResponse();
        // This only builds the query; nothing runs against the database until ToPagedListAsync
        // awaits.
        var serviceDeviceReserveTimesQuery = _context.DoctorReserveTimes.AsNoTracking().Where(x => x.ServiceDeviceId != null && !x.IsDelete);


        // Sorting comes before paging so that each page is a slice of one fixed ordering.
        var serviceDeviceReserveTimes = await serviceDeviceReserveTimesQuery
           .OrderByColumn(request.SortExpression)
           .ToPagedListAsync(request.Page, request.PageSize);




        // The paged list is assigned as it is returned, with no mapping to another shape.
        response.ServiceDeviceReserveTimes = serviceDeviceReserveTimes;

        return response;
    }


    #endregion /--------------- reserve time ---------------
}
