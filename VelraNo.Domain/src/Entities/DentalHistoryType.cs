/*
 * Lookup entry holding only an optional title of at most 100 characters.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class DentalHistoryType : BaseEntity
{
    [MaxLength(100)]
    public string? Title {  get; set; }
}
