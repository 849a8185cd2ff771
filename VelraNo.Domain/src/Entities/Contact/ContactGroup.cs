/*
 * Named group of contacts that links to a clinic and an office through its own nullable ids rather
 * than through BaseCenterEntity.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.RecentlyAdded;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities.Contact;

public class ContactGroup : BaseEntity
{
    [MaxLength(100)]
    public string Title { get; set; }
    public Clinic Clinic { get; set; }
    public int? ClinicId { get; set; }
    public Office Office { get; set; }
    public int? OfficeId { get; set; }
    public ICollection<Contact> Contacts { get; set; }
}
