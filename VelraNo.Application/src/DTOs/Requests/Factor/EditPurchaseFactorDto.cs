namespace VelraNo.Application.DTOs.Requests.Factor;

/// <summary>
/// An edited purchase factor: the fields of a new one plus the id of the factor it replaces.
/// </summary>
public class EditPurchaseFactorDto : AddPurchaseFactorDto
{
    public int Id { get; set; }
}
