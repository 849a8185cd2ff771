/*
 * Organization at the top of a location hierarchy: it holds states, each state holds cities, and
 * banks can attach at both levels.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities.RecentlyAdded;

public class Organization : BaseEntity
{
    [MaxLength(200), Required]
    public string Name
    {
        get;
        set;
    }
    /// <summary>
    /// May be null; when it is set, validation rejects negative values.
    /// </summary>
    [Range(0, int.MaxValue)]
    public int? KPrice { get; set; }
    public ICollection<State> States
    {
        get;
        set;
    }
    public virtual ICollection<Bank> Banks { get; set; }
}

public class State : BaseEntity
{
    [MaxLength(200), Required]
    public string Name
    {
        get;
        set;
    }
    /// <summary>
    /// Non-nullable, so every state must belong to exactly one organization.
    /// </summary>
    public int OrganizationId
    {
        get;
        set;
    }
    public virtual Organization Organization
    {
        get;
        set;
    }
    public virtual ICollection<City> Cities
    {
        get;
        set;
    }
    public virtual ICollection<Bank> Banks
    {
        get;
        set;
    }
}
