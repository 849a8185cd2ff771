namespace VelraNo.Application.DTOs.Requests.Sms;

/// <summary>
/// A batch of texts, one per reception (phone and message), sent for a center (WorkCenterId the
/// clinic, WorkCenterSubId the office) from one panel line by the logged-in user.
/// </summary>
public class CommunicationDto
{
    public List<Receptions> Receptions { get; set; }
    public string SenderPanelName { get; set; }
    public int TemplateId { get; set; }
    public int LoginUserId { get; set; }
    public string LoginUserFirstName { get; set; }
    public string LoginUserLastName { get; set; }
    public string MessageSenderLine { get; set; }
    public int? WorkCenterId { get; set; }
    public int? WorkCenterSubId { get; set; }
    public List<int> CenterTemplateIds { get; set; }
    public string ControllerNameForPrintPrice { get; set; }
    public PanelUserCredit PanelUserCredit { get; set; }
}

/// <summary>
/// One text of a batch: the receiver's phone, its message and a tracing code.
/// </summary>
public class Receptions
{
    public string PhoneNumber { get; set; }
    public string SmsTracingCode { get; set; }
    public string Message { get; set; }
}

/// <summary>
/// The login of the SMS panel a batch goes from.
/// </summary>
public class PanelUserCredit
{
    public string UserName { get; set; }
    public string Line { get; set; }
    public string Password { get; set; }
    public string Domain { get; set; }
}
