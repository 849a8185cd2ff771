/*
 * Models a ticket-validation reply as nested nullable objects: a service response holding a
 * success part that names the user and a failure part with code and description.
 */
namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;

public class ValidateTicketResponse
{
    public ValidateTicketResponseDetail? ServiceResponse { get; set; }
}

public class ValidateTicketResponseDetail
{
    /// <summary>
    /// Either part may be null, so callers check both before reading the user or the failure code.
    /// </summary>
    public ValidateTicketSuccessResponseDetail? AuthenticationSuccess { get; set; }
    public ValidateTicketFailureResponseDetail? AuthenticationFailure { get; set; }
}

public class ValidateTicketSuccessResponseDetail
{
    public string? User { get; set; }
}

public class ValidateTicketFailureResponseDetail
{
    public string? Code { get; set; }
    public string? Description { get; set; }
}
