/*
 * Declares a single get-only string property, DitasServiceId.
 */
namespace VelraNo.Application.Contracts.Services
{
    public interface IDitasServiceIdentifier
    {
        string DitasServiceId { get; }
    }
}
