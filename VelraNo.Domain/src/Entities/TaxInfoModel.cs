/*
 * Owned tax data, a value-added percent and an optional code, stored with its owner.
 */
using Microsoft.EntityFrameworkCore;
namespace VelraNo.Domain.Entities;

[Owned]
public class TaxInfoModel
{
    public decimal ValueAddedPercent { get; set; }
    public string? Code { get; set; }
}
