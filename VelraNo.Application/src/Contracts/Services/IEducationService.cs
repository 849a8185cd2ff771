/*
 * Existence check for an education record by its int id.
 */
namespace VelraNo.Application.Contracts.Services;

public interface IEducationService
{
    Task<bool> IsExist(int educationId);   
}
