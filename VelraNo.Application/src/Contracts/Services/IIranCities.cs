/*
 * Declares a single existence check for a city by its integer id.
 */
namespace VelraNo.Application.Contracts.Services;

public interface IIranCities
{
	Task<bool> IsExistAsync(int cityId);
}
