/*
 * Holds a single optional text value and nothing else.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;
public class WiseText : BaseEntity
{
    public string? Text { get; set; }
}
