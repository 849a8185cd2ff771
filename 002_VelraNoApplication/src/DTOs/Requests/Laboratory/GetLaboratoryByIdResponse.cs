namespace VelraNo.Application.DTOs.Requests.Laboratory;

public class GetLaboratoryByIdResponse
{
    public string Info { get; set; }
    public string Groups { get; set; }

    public class ReceptionInfo
    {
        public string ExternalDoctorFullName { get; set; }
        public string PatientFullName { get; set; }
        public string DoctorFullName { get; set; }
        public string PatientGender { get; set; }
        public int? ReceptionCustomId { get; set; }
        public int? PatientAge { get; set; }
        public DateTime ReceptionDate { get; set; }
        public string PatientPicture { get; set; }
        public string PatientNationalCode { get; set; }
        public string PatientPhone { get; set; }
        public int PatientInsuranceId { get; set; }
        public string PatientInsuranceName { get; set; }
        public int PatientId { get; set; }
        public DateTime? AnswerDate { get; set; }
        public LabTestStatus? StatusId { get; set; }
        public string ReasonForReference { get; set; }
    }
}
