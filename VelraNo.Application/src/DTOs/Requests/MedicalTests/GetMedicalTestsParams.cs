/*
 * Optional FilterCenter flag and Name text, with page number and page size.
 */
namespace VelraNo.Application.DTOs.Requests.MedicalTests;

public class GetMedicalTestsParams
{
    public bool? FilterCenter { get; set; }
    public string Name { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
