namespace VelraNo.Application.DTOs.Requests.IxlaLix;

public class IxlaLixPatientLoginResponse
{
    /// <summary>
    /// The response carries this single id and nothing else.
    /// </summary>
    public int Id { get; set; }
}
