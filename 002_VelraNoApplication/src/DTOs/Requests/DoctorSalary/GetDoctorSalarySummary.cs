using VelraNo.Application.DTOs.Responses.AssistantSalary;

namespace VelraNo.Application.DTOs.Requests.DoctorSalary;

public class GetDoctorSalarySummary
{
    public List<GetDoctorSalarySummaryItem> List { get; set; }
    public int TotalRecords { get; set; }
    public int PageSize { get; set; }
    public int Page { get; set; }
    public string DoctorName { get; set; }

    public class Detail
    {
        public int DoctorId { get; set; }
        public string DoctorFullName { get; set; }
        public long ServiceCost { get; set; }
        public long DoctorDiscount { get; set; }
        public long DoctorShareAmount { get; set; }
        public string DoctorShareOfAssistants { get; set; }
        public string Benefits { get; set; }
        public string MonthlyWork { get; set; }
        public IEnumerable<GetAssistantDeductionResponse> Deductions { get; set; }
        public long CenterShareAmount { get; set; }
        public int ReceptionCount { get; set; }
        public int PatientCount { get; set; }
    }

    public class GetDoctorSalarySummaryItem
    {
    }
}
