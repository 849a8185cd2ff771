/*
 * Paging values plus a PatType given as a string.
 */
namespace VelraNo.Application.DTOs.Requests.Patient;

public class SearchDebtorPatientDto
{
    public int PageSize { get; set; }
    public string PatType { get; set; }
    public int PageNumber { get; set; }
}
