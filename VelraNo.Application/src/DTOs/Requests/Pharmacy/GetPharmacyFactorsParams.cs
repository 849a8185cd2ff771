/*
 * Query filters for listing pharmacy factors. Every member is nullable, so each filter, the sort
 * and the paging can be left unset.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.Pharmacy;

public class GetPharmacyFactorsParams
{
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
    public int? MaterialId { get; set; }
    public long? DebtMoreThan { get; set; }
    public Order_By? OrderBy { get; set; }
    public Order_Type? OrderType { get; set; }
    public int? PageNumber { get; set; }
    public int? PageSize { get; set; }
}
