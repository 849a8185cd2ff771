namespace VelraNo.Application.DTOs.Requests.VisitNote;

/// <summary>
/// One row of a visit-note template workbook; its headers name these properties.
/// </summary>
public class AddFromExcelVisitNoteTemplateDto
{
    public string Code { get; set; }
    public string Text { get; set; }
    public string Text2 { get; set; }
    public VisitNoteType Type { get; set; }
}
