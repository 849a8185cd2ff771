/*
 * Builds, asynchronously, the list of accounting objects for one id within the center that the
 * BaseCenterDto gives.
 */
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Services.Dto.Requests;


namespace VelraNo.Application.Contracts.Factories.AccountingDetailCode;

public interface IDetailCodeGeneratorFactory
{
    Task<List<AccountingObject>> Create(int id, BaseCenterDto baseCenterDto);
}
