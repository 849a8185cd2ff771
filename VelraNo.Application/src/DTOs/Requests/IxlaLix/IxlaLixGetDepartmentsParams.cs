/*
 * Carries an optional secret key and a name string for the department lookup.
 */
namespace VelraNo.Application.DTOs.Requests.IxlaLix;

public class IxlaLixGetDepartmentsParams
{
    public string? SecretKey { get; set; }
    public string Name { get; set; }
}
