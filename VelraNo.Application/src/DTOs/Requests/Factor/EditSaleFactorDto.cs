namespace VelraNo.Application.DTOs.Requests.Factor;

/// <summary>
/// An edited sale factor: the fields of a new one plus the id of the factor it replaces. A missing
/// SaleDate keeps the stored date.
/// </summary>
public class EditSaleFactorDto : AddSaleFactorDto
{
    public int Id { get; set; }
}
