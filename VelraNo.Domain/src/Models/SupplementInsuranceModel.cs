/*
 * Immutable positional record holding an id, a title and a material name.
 */
namespace VelraNo.Domain.Models
{
    public record SupplementInsuranceModel(
        int Id,
        string Title,
        string MaterialName);
}
