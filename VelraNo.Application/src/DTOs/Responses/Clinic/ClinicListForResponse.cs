/*
 * Carries a clinic's id, name, city, two phone numbers and address, and its departments.
 */
namespace VelraNo.Application.DTOs.Responses.Clinic;

public class ClinicListForResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int CityId { get; set; }
    public string CityName { get; set; }
    public string PrimaryPhoneNumber { get; set; }
    public string SecondaryPhoneNumber { get; set; }
    public string Address { get; set; }
    /// <summary>
    /// Departments is typed by its full name from the requests namespace.
    /// </summary>
    public List<VelraNo.Application.DTOs.Requests.Departmetns.GetDepartmentResponse> Departments { get; set; }
}
