/*
 * Clinic center with a required name and a list of named codes, plus the SiamId type holding one
 * name and code.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;
namespace VelraNo.Domain.Entities.RecentlyAdded;

public class Clinic : BaseCenter
{
    [MaxLength(200), Required]
    public string Name
    {
        get;
        set;
    }

    /// <summary>
    /// Starts as an empty list, so entries can be added without a null check.
    /// </summary>
    public List<SiamId> SiamIds { get; set; } = new();
}

public class SiamId
{
    [MaxLength(200)]
    public string Name { get; set; }
    [MaxLength(100)]
    public string Code { get; set; }
}
