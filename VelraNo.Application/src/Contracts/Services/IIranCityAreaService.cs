/*
 * Declares a single existence check for a city area by its integer id.
 */
namespace VelraNo.Application.Contracts.Services;

public interface IIranCityAreaService
{
	Task<bool> IsExistAsync(int areaId);
}
