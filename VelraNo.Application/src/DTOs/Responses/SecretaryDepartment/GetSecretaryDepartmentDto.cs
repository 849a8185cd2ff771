namespace VelraNo.Application.DTOs.Responses.SecretaryDepartment;

/// <summary>
/// Links a secretary to a department, with the personnel number held per link; the department's
/// name and type come flattened from Department.
/// </summary>
public class GetSecretaryDepartmentDto
{
    public int Id { get; set; }
    public int SecretaryId { get; set; }
    public int DepartmentId { get; set; }
    public string DepartmentName { get; set; }
    public bool IsDelete { get; set; }
    public DepartmentType DepartmentType { get; set; }
    public string PersonnelNumber { get; set; }
}
