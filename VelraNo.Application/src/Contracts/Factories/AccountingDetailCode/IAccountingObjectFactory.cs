/*
 * Picks, by accounting object type, the generator that builds accounting objects of that type.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.Contracts.Factories.AccountingDetailCode;

public interface IAccountingObjectFactory
{
    IDetailCodeGeneratorFactory Create(AccountingObjectType accountingObjectType);
}
