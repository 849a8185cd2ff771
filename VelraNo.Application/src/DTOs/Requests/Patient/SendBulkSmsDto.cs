namespace VelraNo.Application.DTOs.Requests.Patient;

/// <summary>
/// One text sent to every patient that the search filters select.
/// </summary>
public class SendBulkSmsDto : SearchPatientDto
{
    public string Text { get; set; }
}
