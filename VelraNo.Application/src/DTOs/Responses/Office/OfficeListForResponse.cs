/*
 * Carries one office as a list row: its title, city, phone numbers and address, and its
 * departments.
 */
namespace VelraNo.Application.DTOs.Responses.Office;

public class OfficeListForResponse
{
    public int Id { get; set; }
    public string Title { get; set; }
    public string Summary { get; set; }
    public int CityId { get; set; }
    public string CityName { get; set; }
    public string PrimaryPhoneNumber { get; set; }
    public string SecondaryPhoneNumber { get; set; }
    public string Address { get; set; }
    /// <summary>
    /// The department item type comes from the Requests namespace.
    /// </summary>
    public List<VelraNo.Application.DTOs.Requests.Departmetns.GetDepartmentResponse> Departments { get; set; }
}
