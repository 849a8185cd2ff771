/*
 * Builds a report of the assistants' share of done services for the current clinic and office,
 * limited to the requested reception date range. Optional activation, reception type and assistant
 * filters narrow the query before one projection to report rows. The rows are then sorted in
 * memory and returned with pagination data.
 */
using System.Collections.Concurrent;
using DNTPersianUtils.Core;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Internal;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Shared.AppEnums;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Infrastructure.Services;

public partial class DoctorSalarySettingService : IDoctorSalaryService, IScopedDependency
{
    public async Task<PagedList<GetDoctorShareAmountOfAssistantServiceReportResponseDetails>>
    GetDoctorShareOfAssistantServicesAsync(
	    GetDoctorShareAmountOfAssistantsServicesReportParams request)
{
	// A null request throws here, before any database access.
	Ensure.ArgumentNotNull(request, nameof(request));
	PagedList<GetDoctorShareAmountOfAssistantServiceReportResponseDetails> response = new();
	// The center's ClinicId and OfficeId scope every row to the caller's clinic and office.
	var centerInfo = _centerService.GetCenterId();
	// Only the assistants' share rows of done services are counted. Unlike the
	// summary, the date bounds here come from the request and are compared as given.
	var query = _context.DoneServiceUsers
		.Where(x => x.DoneService.Reception.ClinicId == centerInfo.ClinicId
		            && x.DoneService.Reception.OfficeId == centerInfo.OfficeId
		            && x.DoneService.Reception.ReceptionDate.Date >= request.From
		            && x.DoneService.Reception.ReceptionDate.Date <= request.UpTo
		            && !x.DoneService.Reception.IsDelete
		            && x.AssistantId != null
		)
		.AsQueryable();

	// A null IsActivated keeps both active and inactive receptions.
	if (request.IsActivated is not null)
	{
		query = query.Where(x => x.DoneService.Reception.IsActivated == request.IsActivated);
	}

	if (request.ReceptionType is not null)
	{
		query = query.Where(x => x.ReceptionType == request.ReceptionType);
	}
	
	// DoctorId filters on the assistant, not on the reception's doctor. Zero or a negative value
	// keeps all assistants.
	if (request.DoctorId > 0)
	{
		query = query.Where(x => x.AssistantId == request.DoctorId);
	}

	// Every filtered row is fetched in one query. A reception with a null CustomId shows 0 as its
	// number, and names are first and last name joined by a space.
	var queryResult = await query.Select(x => new GetDoctorShareAmountOfAssistantServiceReportResponseDetails()
	{
		AssistantDoctorId = x.AssistantId.Value,
		ReceptionType = x.ReceptionType,
		ReceptionId = x.DoneService.ReceptionId,
		ReceptionNumber = x.DoneService.Reception.CustomId ?? 0,
		ReceptionDate = x.DoneService.Reception.ReceptionDate.ToPersianDateTextify(),
		ServiceId = x.DoneService.CenterServiceDetail.ServiceDetailId,
		ServiceName = x.DoneService.CenterServiceDetail.ServiceDetail.Title,
		ServicePrice = x.DoneService.ServiceCost,
		AssistantDoctorName = x.Assistant.FirstName + " " + x.Assistant.LastName,
		DoctorName = x.DoneService.Reception.Doctor.User.FirstName + " " + x.DoneService.Reception.Doctor.User.LastName,
		CenterFee = x.CenterShareAmount,
		DoctorShareAmount = x.UserShareAmount,
		DoctorShareAmountDescription = x.DoctorAmountDescription,
		CreatedBy = x.DoneService.Reception.Creator.FirstName + " " + x.DoneService.Reception.Creator.LastName,
		CreatedById = x.DoneService.Reception.CreatorId,
		CreatedDateTime = x.CreateDate.ToPersianDateTextify(),
		IsActivated = x.DoneService.Reception.IsActivated,
	}).ToListAsync();
	
	// Sorting runs on the fetched list. ReceptionDate is already Persian text here, so the
	// descending order compares strings, not date values.
	response.List = queryResult.OrderBy(x => x.AssistantDoctorName).ThenByDescending(x => x.ReceptionDate).ToList();
	// TotalCount is the number of fetched rows, and Page and PageSize are copied from the request.
	response.Pagination = new PaginationParams { TotalCount = queryResult.Count, PageNumber = request.Page, PageSize = request.PageSize };
	return response;
}
}
