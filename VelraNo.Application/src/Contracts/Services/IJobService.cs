/*
 * Declares a single existence check for a job by its integer id.
 */
namespace VelraNo.Application.Contracts.Services;

public interface IJobService
{
	Task<bool> IsExist(int jobId);
}
