/*
 * Carries one reagent person; only the first name is required, the rest may be null.
 */
namespace VelraNo.Application.DTOs.Responses.Reagent;

public class GetReagentResponse
{
    public int Id { get; set; }
    public string FirstName { get; set; }
    public string? LastName { get; set; }
    public DateTime CreateDate { get; set; }
    public string? NationalCode { get; set; }
    public string? Phone { get; set; }
}
