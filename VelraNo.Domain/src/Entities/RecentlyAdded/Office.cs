/*
 * Office center with a required title and a summary, both capped at 200 characters.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities.RecentlyAdded;

public class Office : BaseCenter
{
    [MaxLength(200), Required]
    public string Title { get; set; }
    [MaxLength(200)]
    public string Summary { get; set; }
}
