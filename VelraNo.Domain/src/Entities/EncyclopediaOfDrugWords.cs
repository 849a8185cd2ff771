/*
 * A single stored word of up to 1000 characters, keyed by a plain Id.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities;

public class EncyclopediaOfDrugWords
{
    public int Id { get; set; }
    [MaxLength(1000)]
    public string Word { get; set; } = default!;
}
