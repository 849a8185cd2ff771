using AutoMapper;
using VelraNo.Application.DTOs.Requests.Deductions;
using VelraNo.Application.DTOs.Requests.DoctorFee;
using VelraNo.Application.DTOs.Requests.DoctorSalary;
using VelraNo.Application.DTOs.Requests.EmployeeSalary;
using VelraNo.Application.DTOs.Requests.Salary;
using VelraNo.Application.DTOs.Requests.SecretarySalary;
using VelraNo.Application.DTOs.Requests.ShiftTime;
using VelraNo.Application.DTOs.Responses.ShiftTime;
using VelraNo.Application.DTOs.Responses.AssistantSalary;
using VelraNo.Application.DTOs.Responses.Deductions;
using VelraNo.Application.DTOs.Responses.DoctorSalary;
using VelraNo.Application.DTOs.Responses.Attendance;
using VelraNo.Application.DTOs.Responses.DoctorFee;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.SalarySetting;

namespace VelraNo.Application.Mapping;

/// <summary>
/// The maps of the attendance, doctor fee and assistant/secretary salary services; members are
/// matched by name unless a ForMember says otherwise.
/// </summary>
public class SalaryMappingProfile : Profile
{
    public SalaryMappingProfile()
    {
        CreateMap<CreateShiftTimeDto, ShiftTime>();
        CreateMap<UpdateShiftTimeDto, ShiftTime>();
        CreateMap<ShiftTime, GetShiftTimeResponseDto>();
        CreateMap<CreateDeductionDto, Deduction>();
        CreateMap<UpdateDeductionDto, Deduction>();
        CreateMap<Deduction, GetDeductionResponse>();
        CreateMap<Deduction, GetDeductionSelectListResponse>();
        CreateMap<CreateSurplusageDto, Surplusage>();
        CreateMap<UpdateSurplusageDto, Surplusage>();
        CreateMap<Surplusage, GetSurplusageResponse>();
        CreateMap<Surplusage, GetSurplusageSelectListResponse>();
        CreateMap<AssistantSurplusage, GetAssistantSurplusageResponse>().ReverseMap();
        CreateMap<AssistantDeduction, GetAssistantDeductionResponse>().ReverseMap();
        CreateMap<AssistantSalaryShareParticipation, AssistantSalaryShareParticipationDto>();

        CreateMap<Attendance, GetUserAttendanceResponse>();
        CreateMap<Attendance, GetCenterAttendanceReportResponse>()
            .ForMember(d => d.FullName, o => o.MapFrom(s => s.User.FirstName + " " + s.User.LastName));

        CreateMap<DoctorFeePaymentDto, DoctorFeePayment>();
        CreateMap<CreateDoctorFeeDto, DoctorFee>();
        CreateMap<DoctorFee, GetDoctorFeeResponse>();
        CreateMap<DoctorFee, GetDoctorFeeByIdResponse>();

        // The request's MonthlySalary fills the setting's MonthSalary.
        CreateMap<UpdateSecretarySalarySettingRequest, SecretarySalarySetting>()
            .ForMember(d => d.MonthSalary, o => o.MapFrom(s => s.MonthlySalary));
        CreateMap<MonthlySalaryItemResponseDto, MonthSalarySetting>();
        CreateMap<GetAssistantDeductionResponse, SecretaryDeduction>().ReverseMap();
        CreateMap<GetAssistantSurplusageResponse, SecretarySurplusage>().ReverseMap();
        // A paid service's title is the service's title.
        CreateMap<SecretarySalaryServiceResponse, SecretaryCenterService>();
        CreateMap<SecretaryCenterService, SecretarySalaryServiceResponse>()
            .ForMember(d => d.Title, o => o.MapFrom(s => s.ServiceDetail.Title));
        CreateMap<SecretarySalarySetting, GetSecretarySalarySettingResponse>()
            .ForMember(d => d.MonthlySalary, o => o.Ignore());

        CreateMap<GetAssistantSalarySummaryResponse.Detail, GetAssistantSalarySummaryExportResponse>();
        CreateMap<GetSecretarySalarySummaryResponse.Detail, GetSecretarySalarySummaryExportResponse>();
        CreateMap<GetDoctorSalarySummary.GetDoctorSalarySummaryItem, GetDoctorSalarySummaryExportResponse>();

        // The setting's MonthSalary fills the response's MonthlySalary, each item with its title.
        CreateMap<DoctorSalarySetting, GetDoctorSalarySettingResponse>()
            .ForMember(d => d.MonthlySalary, o => o.MapFrom(s => s.MonthSalary));
        CreateMap<MonthSalarySetting, MonthlySalaryItemResponseDto>()
            .ForMember(d => d.Title, o => o.MapFrom(s => s.MonthlySalaryItem.Title));
        CreateMap<WorkedShiftModel, WorkedShiftAmountDto>();
        // A doctor's month deductions and surplusages, both ways (DoctorSalarySettingService's GetDoctorSalarySetting and AddOrUpdate).
        CreateMap<DoctorDeduction, GetAssistantDeductionResponse>().ReverseMap();
        CreateMap<DoctorSurplusage, GetAssistantSurplusageResponse>().ReverseMap();
        // An employee's month setting (EmployeeSalaryService): the request's MonthlySalary fills
        // MonthSalary; on the way back every month item the service passes under "MonthSalary"
        // is listed with the amount saved for it, or zero.
        CreateMap<UpdateEmployeeSalarySettingRequest, EmployeeSalarySetting>()
            .ForMember(d => d.MonthSalary, o => o.MapFrom(s => s.MonthlySalary));
        CreateMap<EmployeeSalarySetting, GetEmployeeSalarySettingResponse>()
            .ForMember(d => d.MonthlySalary, o => o.MapFrom((s, d, m, c) => ((List<MonthlySalaryItemResponseDto>)c.Items["MonthSalary"])
                .Select(i => new MonthlySalaryItemResponseDto { Title = i.Title, MonthlySalaryItemId = i.MonthlySalaryItemId,
                    Amount = s.MonthSalary.FirstOrDefault(x => x.MonthlySalaryItemId == i.MonthlySalaryItemId)?.Amount ?? 0 }).ToList()));
        CreateMap<EmployeeDeduction, GetAssistantDeductionResponse>().ReverseMap();
        CreateMap<EmployeeSurplusage, GetAssistantSurplusageResponse>().ReverseMap();
        // A doctor found by personnel number: the doctor's own members (SalaryService.GetDoctorByPersonCodeAsync).
        CreateMap<DoctorCenterInfo, VelraNo.Application.DTOs.Responses.Doctor.SingleDoctorResponse>().IncludeMembers(x => x.Doctor);
    }
}
