using VelraNo.Domain.Entities.DoctorReasonForReference;

namespace VelraNo.Application.DTOs.Responses.Patient;

public class GetVisitSummaryResponse
{
    public int DoctorId { get; set; }
    public string? Comment { get; set; }
    public string DoctorFullName { get; set; }
    public int ReceptionId { get; set; }
    public int? ReceptionCustomId { get; set; }
    public DateTime? VisitDate { get; set; }
    public IEnumerable<string> Drugs { get; set; }
    public IEnumerable<string> Laboratories { get; set; }
    public IEnumerable<VisitNoteDto> VisitNotes { get; set; }

    public class TextLaboratoryDto
    {
        public string Title { get; set; }
        public int[] Values { get; set; }
    }

    public class TextLaboratoryListDto
    {
        public string? Label { get; set; }
        public string Value { get; set; }
    }

    public class VisitNoteDto
    {
        public string Text { get; set; }
        public VisitNoteType Type { get; set; }
    }

    public class VitalSignDto
    {
    }
}
