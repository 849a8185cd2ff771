/*
 * Checks asynchronously whether a reason for reference with this id exists.
 */
namespace VelraNo.Domain.Repository;

public interface IReasonForReferenceRepository
{
    Task<bool> ExistsAsync(int reasonForReferenceId);
}
