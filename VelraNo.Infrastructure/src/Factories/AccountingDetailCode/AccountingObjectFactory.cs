/*
 * Maps an accounting object type to the detail-code generator factory for that type. Each factory
 * is built on the database context this class receives in its constructor. Create rebuilds the
 * whole lookup table on every call, so each call returns a fresh generator instance. A type with
 * no entry raises ArgumentOutOfRangeException instead of returning null.
 */
using VelraNo.Application.Contracts.Factories.AccountingDetailCode;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Factories.AccountingDetailCode;

public class AccountingObjectFactory : IAccountingObjectFactory, IScopedDependency
{
    private ApplicationDbContext _dbContext;

    public AccountingObjectFactory(ApplicationDbContext context)
    {
        _dbContext = context;
    }

    public IDetailCodeGeneratorFactory Create(AccountingObjectType accountingObjectType)
    {
        if (!GetTypes(_dbContext).TryGetValue(accountingObjectType, out var t))
            throw new ArgumentOutOfRangeException(nameof(accountingObjectType));
        return t;
    }

    /// <summary>
    /// Nine types are mapped here. Any AccountingObjectType value not listed, such as a newly added
    /// enum member, makes Create throw until an entry is added.
    /// </summary>
    private Dictionary<AccountingObjectType, IDetailCodeGeneratorFactory> GetTypes(ApplicationDbContext dbContext) => new()
    {
        {AccountingObjectType.Doctor, new DoctorDetailCodeFactory(dbContext)},
        {AccountingObjectType.Patient, new PatientsDetailCodeFactory(dbContext)},
        {AccountingObjectType.Secretary, new SecretaryDetailCodeFactory(dbContext)},
        {AccountingObjectType.Assistant, new AssistantDetailCodeFactory(dbContext)},
        {AccountingObjectType.Insurance, new InsuranceDetailCodeFactory(dbContext)},
        {AccountingObjectType.Bank, new BankDetailCodeFactory(dbContext)},
        {AccountingObjectType.AdministrativeCost, new AdministrativeCostDetailCodeFactory(dbContext)},
        {AccountingObjectType.SupplementInsurance, new SupplementInsuranceDetailCodeFactory(dbContext)},
        {AccountingObjectType.Employee, new EmployeeDetailCodeFactory(dbContext)},
    };
}
