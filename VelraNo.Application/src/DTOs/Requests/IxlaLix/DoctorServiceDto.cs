namespace VelraNo.Application.DTOs.Requests.IxlaLix;

/// <summary>
/// A service a doctor gives: the service detail's id and title.
/// </summary>
public class DoctorServiceDto
{
    public int Id { get; set; }
    public string Title { get; set; }
}
