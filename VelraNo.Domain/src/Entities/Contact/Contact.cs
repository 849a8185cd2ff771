/*
 * Contact entry in one required group, with a name, an address, an optional custom id and mobile
 * and home phone numbers of up to 11 characters.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities.Contact;

public class Contact : BaseEntity
{
    [MaxLength(100)]
    public string Name { get; set; }
    public ContactGroup Group { get; set; }
    public int GroupId { get; set; }
    [MaxLength(11)]
    public string Mobile { get; set; }
    [MaxLength(11)]
    public string HomePhone { get; set; }
    [MaxLength(300)]
    public string Address { get; set; }
    public int? CustomId { get; set; }
}
