namespace VelraNo.Domain.Entities;

/// <summary>
/// A service detail under its parent, as ApplicationDbContext.ServiceChildren lists it.
/// </summary>
public class ServiceChild
{
    public int ParentId { get; set; }
    public int ChildId { get; set; }
}

/// <summary>
/// A child service auto-added to an insurance contract, as
/// ApplicationDbContext.InsuranceContractServicesChildren lists it.
/// </summary>
public class InsuranceContractServiceChild
{
    public int InsuranceContractId { get; set; }
    public int ServiceChildId { get; set; }
}
