
/*
 * Declares a single existence check for a marital status by its integer id.
 */
namespace VelraNo.Application.Contracts.Services;

public interface IMaritalStatusService
{
	Task<bool> IsExistAsync(int maritalStatusId);
}
