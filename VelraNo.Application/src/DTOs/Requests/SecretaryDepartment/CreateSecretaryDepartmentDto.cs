/*
 * Links a secretary to a department under a personnel number given as text.
 */
namespace VelraNo.Application.DTOs.Requests.SecretaryDepartment;

public class CreateSecretaryDepartmentDto
{
    public int SecretaryId { get; set; }
    public int DepartmentId { get; set; }
    public string PersonnelNumber { get; set; }
}
