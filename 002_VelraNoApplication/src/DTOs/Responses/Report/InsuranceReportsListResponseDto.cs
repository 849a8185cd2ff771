using VelraNo.Application.DTOs.Requests.DoctorMedicalTestPatients;

namespace VelraNo.Application.DTOs.Responses.Report;

public class InsuranceReportsListResponseDto
{
    public ICollection<GetMedicalTestPatientItemRequestDto> Items { get; set; }
    public int TotalCount { get; set; }

    public class InsuranceReportResponseDto
    {
        public int Id { get; set; }
        public string ReceptionNo { get; set; }
        public string? CreationDate { get; set; }
        public string? PatientName { get; set; }
        public string NationalNo { get; set; }
        public string InsuranceService { get; set; }
        public string InsuranceBaseRate { get; set; }
        public string InsuranceContractRate { get; set; }
        public long CenterDiscount { get; set; }
        public long VatAmount { get; set; }
        public long InsuranceShare { get; set; }
        public long PatientShare { get; set; }
        public string SupplementaryInsuranceBaseRate { get; set; }
        public string SupplementaryInsuranceContractRate { get; set; }
        public long SupplementaryInsuranceShare { get; set; }
        public long SupplementaryInsuranceVatAmount { get; set; }
    }
}
