using System.Collections.Concurrent;
using DNTPersianUtils.Core;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Internal;
using VelraNo.Application.Contracts.Persistence;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Contracts.ServicesFramework;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Helpers;
using VelraNo.Application.Resources;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Enums;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Infrastructure.Services;

public partial class DoctorSalarySettingService : IDoctorSalaryService, IScopedDependency
{
    public async Task<GetDoctorSalarySummary> GetDoctorSalarySummaryAsync(GetDoctorSalarySummaryRequest request)
    {
	    Ensure.ArgumentNotNull(request, nameof(request));
	    var month = _dateService.GetPersianMonth(request.Year,
		    request.Month);
	    var centerInfo = _baseService.GetCenterId();
	    // Both bounds compare dates only, so receptions on the last day of the month count
	    // whatever their time. Rows with no doctor are skipped because the projection below reads
	    // DoctorId.Value.
	    var query = _unitOfWork.DoneServiceUsers.Where(x => x.DoctorId.HasValue
	                                                        && x.DoneService.Reception.ClinicId == centerInfo.ClinicId
	                                                        && x.DoneService.Reception.OfficeId == centerInfo.OfficeId
	                                                        && x.DoneService.Reception.ReceptionDate.Date >=
	                                                        month.StartDate.Date
	                                                        && x.DoneService.Reception.ReceptionDate.Date <=
	                                                        month.EndDate.Date
	                                                        && !x.DoneService.Reception.IsDelete);
	    // A null or empty id list means every doctor with work at this clinic and office. A
	    // non-empty list narrows the query to those ids.
	    if (request.DoctorIds is {Length: > 0})
	    {
	        query = query.Where(x => request.DoctorIds.Contains(x.DoctorId.Value));
	    }


	    // Distinct works on the id and name pair, so each doctor appears once however many
	    // services they performed in the month.
	    var queryResult = await query.Select(x => new
	    {
		    DoctorId = x.DoctorId.Value,
		    FullName = x.Doctor.User.FirstName + " " + x.Doctor.User.LastName
	    }).Distinct().ToListAsync();
	    var doctorIds = queryResult.Select(x => x.DoctorId).ToList();
	    // Doctors asked for by id who had no services this month are still listed. The
	    // null-conditional keeps this null when no ids were sent, which skips the loop.
	    var except = request.DoctorIds?.Except(doctorIds).ToList();
	    if (except is {Count: > 0})
	    {
		    foreach (var item in except)
		    {
			    // Looked up one at a time, synchronously. FirstOrDefault returns null for an
			    // unknown id, and the next lines read doctor.Id without a check.
			    var doctor = _unitOfWork.Doctors
				    .Include(x => x.User).FirstOrDefault(x => x.Id == item);
			    queryResult.Add(new
			    {
				    DoctorId = doctor.Id,
				    FullName = doctor.User.FirstName + " " + doctor.User.LastName
			    });
		    }
	    }

	    GetDoctorSalarySummary response = new();
	    // Each doctor costs three awaited calls in a row, so the number of round trips grows with
	    // the length of the list.
	    foreach (var doctor in queryResult)
	    {
		    var salaryReceiptResponse =
			    await GetDoctorSalaryFromProvidingServicesAsync(doctor.DoctorId, month, centerInfo);
		    var doctorSalary = await GetSalaryReceiptAsync(doctor.DoctorId, request.Year, request.Month);
		    var response1 = await GetDoctorShareOfAssistantServicesGroupAsync(
			    new GetDoctorShareAmountOfAssistantsServicesGroupReportParams
			    {
				    DoctorId = doctor.DoctorId,
				    From = month.StartDate.Date,
				    UpTo = month.EndDate.Date
			    });
		    response.List.Add(new GetDoctorSalarySummary.Detail
		    {
			    DoctorId = doctor.DoctorId,
			    DoctorFullName = doctor.FullName,
			    ServiceCost = salaryReceiptResponse.ServiceCost,
			    DoctorDiscount = salaryReceiptResponse.DoctorDiscount,
			    DoctorShareAmount = salaryReceiptResponse.DoctorShareAmount,
			    DoctorShareOfAssistants = response1.Totals.DoctorAmount ?? 0,
			    Benefits = doctorSalary.TotalSummary.Benefits,
			    MonthlyWork = doctorSalary.TotalSummary.MonthlyWork,
			    Deductions = doctorSalary.TotalSummary.Deduction,
			    CenterShareAmount = salaryReceiptResponse.CenterShareAmount,
			    ReceptionCount = salaryReceiptResponse.ReceptionCount,
			    PatientCount = salaryReceiptResponse.PatientCount
		    });
	    }

	    return response;
    }
    public async Task<PagedList<GetDoctorShareAmountOfAssistantServiceReportResponseDetails>>
    GetDoctorShareAmountOfAssistantServicesReportAsync(
	    GetDoctorShareAmountOfAssistantsServicesReportParams request)
{
	Ensure.ArgumentNotNull(request, nameof(request));
	PagedList<GetDoctorShareAmountOfAssistantServiceReportResponseDetails> response = new();
	var centerInfo = _baseService.GetCenterId();
	// Only services done under the employee-assistant cooperation type are counted. Unlike the
	// summary, the date bounds here come from the request and are compared as given.
	var query = _unitOfWork.DoneServiceUsers
		.Where(x => x.DoneService.Reception.ClinicId == centerInfo.ClinicId
		            && x.DoneService.Reception.OfficeId == centerInfo.OfficeId
		            && x.DoneService.Reception.ReceptionDate.Date >= request.From
		            && x.DoneService.Reception.ReceptionDate.Date <= request.UpTo
		            && !x.DoneService.Reception.IsDelete
		            && x.DoneService.CooperationTypeId == (int)CooperationType.EmployeeAssistant
		)
		.AsQueryable();

	if (request.IsActivated is not null)
	{
		query = query.Where(x => x.DoneService.Reception.IsActivated == request.IsActivated);
	}

	if (request.ReceptionType is not null)
	{
		query = query.Where(x => x.ReceptionType == request.ReceptionType);
	}
	
	// Zero or a negative value means no filter. Note that the filter is on AssistantDoctorId, not
	// DoctorId.
	if (request.DoctorId > 0)
	{
		query = query.Where(x => x.AssistantDoctorId == request.DoctorId);
	}

	var queryResult = await query.Select(x => new GetDoctorShareOfAssistantServiceResponse()
	{
		AssistantDoctorId = x.AssistantDoctorId.Value,
		ReceptionType = x.ReceptionType,
		ReceptionId = x.DoneService.ReceptionId.GetValueOrDefault(),
		ReceptionNumber = x.DoneService.Reception.ReceptionNumber,
		ReceptionDate = x.DoneService.Reception.ReceptionDate.ToPersianDateTextify(),
		ServiceId = x.DoneService.ServiceId,
		ServiceName = x.DoneService.Service.Title,
		ServicePrice = x.DoneService.TotalCost,
		AssistantDoctorName = x.AssistantDoctor.User.FirstName + " " + x.AssistantDoctor.User.LastName,
		DoctorName = x.Doctor.User.FirstName + " " + x.Doctor.User.LastName,
		CenterFee = x.CenterFee,
		DoctorShareAmount = x.DoctorShareAmount,
		DoctorShareAmountDescription = x.DoctorAmountDescription,
		CreatedBy = x.CreatedBy,
		CreatedById = x.CreatedById,
		CreatedDateTime = x.CreatedDateTime.ToPersianDateTextify(),
		IsActivated = x.DoneService.Reception.IsActivated,
	}).ToListAsync();
	
	// Sorting happens in memory after every matching row is loaded. ReceptionDate is already a
	// Persian text string, so the descending order is by text, not by date.
	response.Items = queryResult.OrderBy(x => x.AssistantDoctorName).ThenByDescending(x => x.ReceptionDate).ToList();
	// TotalCount is the full row count. Items are not cut to Page and PageSize, which are only
	// echoed back to the caller.
	response.TotalCount = queryResult.Count;
	response.CurrentPage = request.Page;
	response.PageSize = request.PageSize;
	return response;
}
}
