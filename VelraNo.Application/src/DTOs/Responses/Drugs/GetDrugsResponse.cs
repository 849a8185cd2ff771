/*
 * Carries one drug for lists: name, comment, IRC, ERX and generic codes, and single-character
 * cover and format values.
 */
namespace VelraNo.Application.DTOs.Responses.Drugs;

public class GetDrugsResponse
{
    public int Id { get; set; }
    public string FullName { get; set; }
    public string Comment { get; set; }
    public string IRC { get; set; }
    public string ERX { get; set; }
    public string GenericCode { get; set; }
    public char IsCoverd { get; set; }
    public char Format { get; set; }
}
