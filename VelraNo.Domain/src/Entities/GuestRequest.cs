/*
 * A guest request: a mobile number of up to 11 characters, a code of up to 50 characters, and an
 * ExpireDate.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities;

public class GuestRequest: BaseEntity
{
    [MaxLength(11)]
    public string Mobile { get; set; }= default!;
    [MaxLength(50)]
    public string Code { get; set; }= default!;
    public DateTime ExpireDate { get; set; }
}
