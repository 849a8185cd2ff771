/*
 * Sets a doctor's foreground and background color strings for four text slots numbered 1 to 4,
 * with one pair of colors per slot.
 */
namespace VelraNo.Application.DTOs.Requests.VisitNote;

public class UpdateVisitNotSettingDto
{
    public int DoctorId { get; set; }
    public string Text1ForeColor { get; set; }
    public string Text1BackColor { get; set; }
    public string Text2ForeColor { get; set; }
    public string Text2BackColor { get; set; }
    public string Text3ForeColor { get; set; }
    public string Text3BackColor { get; set; }
    public string Text4ForeColor { get; set; }
    public string Text4BackColor { get; set; }
}
