/*
 * Carries a doctor's visit-note colour settings: a fore colour and a back colour, as text, for
 * each of four texts, along with the record's id, creation date and deleted flag.
 */
namespace VelraNo.Application.DTOs.Responses.VisitNote;

/// <summary>
/// The VisitNoteSetting's own columns, matched by name.
/// </summary>
public class VisitNotSettingForResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public string Text1ForeColor { get; set; }
    public string Text1BackColor { get; set; }
    public string Text2ForeColor { get; set; }
    public string Text2BackColor { get; set; }
    public string Text3ForeColor { get; set; }
    public string Text3BackColor { get; set; }
    public string Text4ForeColor { get; set; }
    public string Text4BackColor { get; set; }
    /// <summary>
    /// The doctor these colours belong to.
    /// </summary>
    public int DoctorId { get; set; }
}
