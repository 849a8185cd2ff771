namespace VelraNo.Application.DTOs.Requests.VisitNote;

public class AddVisitNoteDto
{
    public ICollection<AddVisitNoteItemDto> Items { get; set; }
}

/// <summary>
/// One note of a reception's visit.
/// </summary>
public class AddVisitNoteItemDto
{
    public string Text { get; set; }
    public VisitNoteType Type { get; set; }
    public int ReceptionId { get; set; }
}
