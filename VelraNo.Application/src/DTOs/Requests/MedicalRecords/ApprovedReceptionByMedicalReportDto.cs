
/*
 * Approval decision for one reception, with a nested entry per done service that gives approved
 * insurance and supplement insurance amounts as nullable longs and an optional comment.
 */
namespace VelraNo.Application.DTOs.Requests.MedicalRecords;

public class ApprovedReceptionByMedicalReportDto
{
    public int ReceptionId { get; set; }
    public bool IsApproved { get; set; }
    public DoneServiceDetailDto[] DoneServices { get; set; }

    public class DoneServiceDetailDto
    {
        public int Id { get; set; }
        public long? ApprovedInsuranceAmount { get; set; }
        public long? ApprovedSupplementInsuranceAmount { get; set; }
        public string? Comment { get; set; }
    }
}
