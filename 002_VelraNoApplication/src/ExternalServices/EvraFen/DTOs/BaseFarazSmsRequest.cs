namespace VelraNo.Application.ExternalServices.EvraFen.DTOs;

public class BaseFarazSmsRequest
{
    public string Username { get; set; }
    public string? Password { get; set; }
}
