/*
 * Input for editing a reagent by Id. Unlike the add form, it has a separate Phone beside
 * PhoneNumber and carries no clinic or office.
 */
namespace VelraNo.Application.DTOs.Requests.Reagent;

public class UpdateReagentDto
{
    public int Id { get; set; }
    public string? NationalCode { get; set; }
    public string FirstName { get; set; }
    public string? LastName { get; set; }
    public string PhoneNumber { get; set; }
    public string? Email { get; set; }
    public string? Phone { get; set; }
}
