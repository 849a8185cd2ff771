/*
 * City within one state, with virtual collections of the offices, clinics and banks located in it,
 * which lazy loading can fill if it is enabled.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;
namespace VelraNo.Domain.Entities.RecentlyAdded;

public class City : BaseEntity
{
    [MaxLength(200), Required]
    public string Name
    {
        get;
        set;
    }
    public virtual State State
    {
        get;
        set;
    }
    public int StateId { get; set; }
    public virtual ICollection<Office> Offices
    {
        get;
        set;
    }
    public virtual ICollection<Clinic> Clinics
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
