using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;

namespace VelraNo.Persistence.DataContext;

/// <summary>
/// The child-service views that InsuranceContractService reads when it links a contract's child
/// services, built over ServiceDetail.ParentId and the contract's auto-added rows.
/// </summary>
public partial class ApplicationDbContext
{
    /// <summary>
    /// One row per live service detail that has a parent.
    /// </summary>
    public IQueryable<ServiceChild> ServiceChildren => ServiceDetails
        .Where(x => x.ParentId != null && !x.IsDelete)
        .Select(x => new ServiceChild { ParentId = x.ParentId.Value, ChildId = x.Id });

    /// <summary>
    /// One row per live child service that was auto-added to a contract.
    /// </summary>
    public IQueryable<InsuranceContractServiceChild> InsuranceContractServicesChildren => CenterServiceDetails
        .Where(x => x.AutoAddAsChild && !x.IsDelete && x.InsuranceContractId != null)
        .Select(x => new InsuranceContractServiceChild { InsuranceContractId = x.InsuranceContractId.Value, ServiceChildId = x.ServiceDetailId });

    /// <summary>
    /// Keeps the contract's auto-added children next to their parents: a child whose parent is no
    /// longer a live service of the contract is soft-deleted.
    /// </summary>
    public Task ServiceChildProximcity(int contractId) => CenterServiceDetails
        .Where(x => x.InsuranceContractId == contractId && x.AutoAddAsChild && !x.IsDelete
                    && !CenterServiceDetails.Any(p => p.InsuranceContractId == contractId && !p.AutoAddAsChild && !p.IsDelete
                                                      && p.ServiceDetailId == x.ServiceDetail.ParentId))
        .ExecuteUpdateAsync(s => s.SetProperty(x => x.IsDelete, true));
}
