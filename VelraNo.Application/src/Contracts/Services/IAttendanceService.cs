/*
 * Records attendance. StartAsync opens an Attendance and returns it, and EndAsync ends one by its
 * id. Users' attendance is read over a date range, optionally limited to one user type, and center
 * reports come as a paged list.
 */
using VelraNo.Application.DTOs.Requests.Attendance;
using VelraNo.Application.DTOs.Responses.Attendance;
using VelraNo.Domain.Entities;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.Contracts.Services;

public interface IAttendanceService
{
    Task<Attendance> StartAsync(StartAttendanceRequestDto request);
    Task EndAsync(int id);
    Task<IEnumerable<GetUserAttendanceResponse>> GetAsync(DateTime from, DateTime upTo, AppUserType? userType = null);
    Task<PagedList<GetCenterAttendanceReportResponse>> GetCenterReportAsync(GetCenterAttendanceReportParams request);
}
