namespace VelraNo.Application.DTOs.Requests.SaleFactors;

/// <summary>
/// One customer's sales sum in the sales overview: a patient, a doctor or the others.
/// </summary>
public class SalesOverviewCustomerResponse
{
    public int Id { get; set; }
    public string? FullName { get; set; }
    public long Sum { get; set; }
}
