/*
 * Registers accounting objects with the external accounting service, reads them back for building
 * accounting documents, and lists center transactions with object names attached.
 * AddAccountingObjectForAccountDocumentCreationAsync does the registration in four steps: it turns
 * each requested id into AccountingObject entities through a creator for that type, sends them all
 * in one add request, copies the returned ids onto the entities, and saves the entities that
 * received one. GetAccountingObjectForAccountDocumentAsync calls that method first. It then
 * queries the local AccountingObjects set, limited to the current center, for every requested id
 * and throws when one is missing. GetTransactionsAsync maps the request, narrows it to accounting
 * object ids and resolves a name for each returned row. Creation waits on AddAccObjectLockerGuard
 * before it builds and saves objects.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;
using System.Threading.Tasks;
using AccountingAddAccountingObjectModel = VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingAddAccountingObjectModel;
using AccountingGetTransactionsModel = VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingGetTransactionsModel;

namespace VelraNo.Infrastructure.Services;

public partial class AlbenorAccountingService : IAlbenorAccountingService, IScopedDependency
{
    #region AddAccountingObject

    /// <summary>
    /// Builds objects for the id groups in a fixed order: patients, doctors, insurances, supplement
    /// insurances, assistants, banks, administrative costs, secretaries. All of them carry the same
    /// center. Returns false when nothing was built and true after saving, including when the
    /// remote response set no ids and nothing was stored.
    /// </summary>
    public async ValueTask<bool> AddAccountingObjectForAccountDocumentCreationAsync(AddReceptionAccountingObjectDto request)
    {
        // The wait sits outside the try, so a wait that throws never reaches a Release. Once the
        // guard is acquired, the finally below releases it on every path, including the early
        // return and any exception.
        await AddAccObjectLockerGuard.WaitAsync();

        try
        {
            #region CenterInfo

            // The center is read once and passed to every creator, so all objects built in one
            // call share that center.
            BaseCenterDto centerInfo = _centerService.GetCenterId();

            #endregion

            // Objects of all types collect here so they reach the remote service in a single add
            // request.
            List<AccountingObject> accObjects = [];

            #region Patients

            // The null-conditional check treats a null list and an empty list alike: both skip the
            // group, and no creator is made.
            if (request.PatientIds?.Any() == true)
            {
                var patientAccCreator =
                         _accountingObjectFactory.Create(AccountingObjectType.Patient);

                foreach (int id in request.PatientIds)
                {
                    // Each creator returns a collection, so one id may add several objects or
                    // none. Ids are awaited one after another, and a duplicate id in the request
                    // is passed to the creator again.
                    var res = await patientAccCreator.Create(id, centerInfo);

                    accObjects.AddRange(res);
                }
            }

            #endregion

            #region Doctors

            if (request.DoctorIds?.Any() == true)
            {
                var doctorAccCreator =
                         _accountingObjectFactory.Create(AccountingObjectType.Doctor);

                foreach (int id in request.DoctorIds)
                {
                    var res = await doctorAccCreator.Create(id, centerInfo);

                    accObjects.AddRange(res);
                }
            }

            #endregion

            #region Insurances

            if (request.InsuranceIds?.Any() == true)
            {
                var insuranceAccCreator =
                         _accountingObjectFactory.Create(AccountingObjectType.Insurance);

                foreach (int id in request.InsuranceIds)
                {
                    var res = await insuranceAccCreator.Create(id, centerInfo);

                    accObjects.AddRange(res);
                }
            }

            #endregion

            #region SupplementInsurances

            if (request.SupplementInsuranceIds?.Any() == true)
            {
                var supplementInsuranceAccCreator =
                         _accountingObjectFactory.Create(AccountingObjectType.SupplementInsurance);

                foreach (int id in request.SupplementInsuranceIds)
                {
                    var res = await supplementInsuranceAccCreator.Create(id, centerInfo);

                    accObjects.AddRange(res);
                }
            }

            #endregion

            #region Assistant

            if (request.AssistantIds?.Any() == true)
            {
                var assistantAccCreator =
                         _accountingObjectFactory.Create(AccountingObjectType.Assistant);

                foreach (int id in request.AssistantIds)
                {
                    var res = await assistantAccCreator.Create(id, centerInfo);

                    accObjects.AddRange(res);
                }
            }

            #endregion

            #region Banks

            if (request.Banks?.Any() == true)
            {
                var bankAccCreator =
                         _accountingObjectFactory.Create(AccountingObjectType.Bank);

                foreach (int id in request.Banks)
                {
                    var res = await bankAccCreator.Create(id, centerInfo);

                    accObjects.AddRange(res);
                }
            }

            #endregion

            #region AdministrativeCosts

            if (request.AdministrativeCosts?.Any() == true)
            {
                var administrativeCostAccCreator =
                         _accountingObjectFactory.Create(AccountingObjectType.AdministrativeCost);

                foreach (int id in request.AdministrativeCosts)
                {
                    var res = await administrativeCostAccCreator.Create(id, centerInfo);

                    accObjects.AddRange(res);
                }
            }

            #endregion

            #region Secretary

            if (request.SecretaryIds?.Any() == true)
            {
                var secretaryAccCreator =
                         _accountingObjectFactory.Create(AccountingObjectType.Secretary);

                foreach (int id in request.SecretaryIds)
                {
                    var res = await secretaryAccCreator.Create(id, centerInfo);

                    accObjects.AddRange(res);
                }
            }

            #endregion

            // With no objects, for example when every list is null or empty or every creator
            // returned nothing, there is no remote call and no save, and false is returned.
            if (!accObjects.Any())
                return false;

            // Each object's UniqueId, formatted with "D" as a hyphenated GUID, becomes the ItemId.
            // The response is matched back on the same string, so both places must use this
            // format.
            var addRequest = new AccountingAddAccountingObjectModel.Request()
            {
                Accounts = accObjects.Select(x => new AccountingAddAccountingObjectModel.RequestDetail()
                {
                    ItemId = x.UniqueId.ToString("D"),
                    Name = x.Name,
                    SubsidiaryAccounts = x.SubsidiaryAccounts.Select(s => new AccountingObjectSubsidiaryAccountDto(s)).ToList()
                }).ToList()
            };

            await SetAccessToken(addRequest);

            // The token was attached just above. The response lists accounts by ItemId, each with
            // the AccountingObjectId the accounting service assigned.
            var resResult = await AddAccountingObjectAsync(addRequest);

            foreach (var item in resResult.Accounts)
            {
                // A returned item with no matching local object is ignored. If two objects share a
                // UniqueId, only the first one found receives the id.
                var obj = accObjects.FirstOrDefault(x => x.UniqueId.ToString("D") == item.ItemId);

                if (obj != null)
                    obj.AccountingObjectId = item.AccountingObjectId;
            }

            // Only objects whose AccountingObjectId was set from the response are added; any left
            // at 0 are dropped from this save. Example: three objects sent and two returned, so
            // two rows are added.
            _context.AccountingObjects.AddRange(accObjects.Where(x => x.AccountingObjectId != 0));

            // One save covers all added objects, and it completes before the finally releases the
            // guard.
            await _context.SaveChangesAsync();

            return true;
        }
        finally
        {
            AddAccObjectLockerGuard.Release();
        }
    }

    #endregion

    #region GetAccountingObjectForAccountDocumentAsync

    /// <summary>
    /// Runs creation first, then reads each requested id back from the center-scoped set and adds
    /// it to the matching list in the response, in request order. Any id without a stored object
    /// throws BadRequestException, so the caller receives either every requested group filled or an
    /// exception.
    /// </summary>
    public async Task<GetAccountingObjectForReceptionResponse> GetAccountingObjectForAccountDocumentAsync(AddReceptionAccountingObjectDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        #region CenterInfo

        BaseCenterDto centerInfo = _centerService.GetCenterId();

        #endregion

        #region AddAccountingObjectForAccountDocumentCreationAsync

        // The boolean result is discarded. Success is decided by the lookups below, which throw
        // when an object is absent.
        await AddAccountingObjectForAccountDocumentCreationAsync(request);

        #endregion

        var result = new GetAccountingObjectForReceptionResponse();

        // AsNoTracking is used because results are only returned, not changed, and FilterCenter
        // limits every lookup below to the current center. The query is reused, and each
        // FirstOrDefaultAsync runs it again with its own predicate.
        IQueryable<AccountingObject> baseQuery = _context.AccountingObjects
                                                  .AsNoTracking()
                                                  .FilterCenter(centerInfo);

        // Patients
        if (request.PatientIds?.Any() == true)
        {
            foreach (int patientId in request.PatientIds)
            {
                // Patient objects are matched by user, so the patient id is first turned into a
                // UserId. If no patient row matches, FirstOrDefaultAsync yields 0, and the object
                // lookup then searches for UserId 0.
                int patientUserId = await _context.Patients
                                            .Where(x => x.Id == patientId)
                                            .Select(x => x.UserId)
                                            .FirstOrDefaultAsync();

                var patientAcc = await baseQuery
                                     .FirstOrDefaultAsync(x => x.UserId == patientUserId);

                // Stops at the first missing patient, and objects already found for earlier ids
                // are not returned.
                if (patientAcc == null)
                    throw new BadRequestException($"کد حسابداری بیمار با کد {patientId} به ثبت نرسیده است");

                result.PatientAcc.Add(patientAcc);
            }
        }

        // Doctors
        if (request.DoctorIds?.Any() == true)
        {
            foreach (int drId in request.DoctorIds)
            {
                int doctorUserId = await _context.Doctors
                                            .Where(x => x.Id == drId)
                                            .Select(x => x.UserId)
                                            .FirstOrDefaultAsync();

                var doctorAcc = await baseQuery
                                    .FirstOrDefaultAsync(x => x.UserId == doctorUserId);

                if (doctorAcc == null)
                    throw new BadRequestException($"کد حسابداری پزشک با کد {drId} به ثبت نرسیده است");

                result.DoctorAcc.Add(doctorAcc);
            }
        }

        // Insurances
        if (request.InsuranceIds?.Any() == true)
        {
            foreach (int insuranceId in request.InsuranceIds)
            {
                // Insurance objects are matched on InsuranceId directly, without a user lookup.
                var insuranceAcc = await baseQuery
                                         .FirstOrDefaultAsync(x => x.InsuranceId == insuranceId);


                if (insuranceAcc == null)
                    throw new BadRequestException($"کد حسابداری بیمه با کد {insuranceId} به ثبت نرسیده است");

                result.InsuranceAcc.Add(insuranceAcc);
            }
        }

        // SupplementInsurances
        if (request.SupplementInsuranceIds?.Any() == true)
        {
            foreach (int supplementId in request.SupplementInsuranceIds)
            {
                var supplementAcc = await baseQuery
                                          .FirstOrDefaultAsync(x => x.SupplementInsuranceId == supplementId);


                if (supplementAcc == null)
                    throw new BadRequestException($"کد حسابداری بیمه تکمیلی با کد {supplementId} به ثبت نرسیده است");

                result.SupplementInsuranceAcc.Add(supplementAcc);
            }
        }

        // Assistants
        if (request.AssistantIds?.Any() == true)
        {
            foreach (int asId in request.AssistantIds)
            {
                // The assistant id is compared with UserId as given, without a lookup through
                // another table.
                var assistantAcc = await baseQuery
                                         .FirstOrDefaultAsync(x => x.UserId == asId);

                if (assistantAcc == null)
                    throw new BadRequestException($"کد حسابداری دستیار با کد {asId} به ثبت نرسیده است");

                result.AssistantAcc.Add(assistantAcc);
            }
        }

        // Banks
        if (request.Banks?.Any() == true)
        {
            foreach (int bankId in request.Banks)
            {
                var bankAcc = await baseQuery
                                    .FirstOrDefaultAsync(x => x.BankId == bankId);

                if (bankAcc == null)
                    throw new BadRequestException($"کد حسابداری بانک با کد {bankId} به ثبت نرسیده است");

                result.BanksAcc.Add(bankAcc);
            }
        }

        // Secretaries
        if (request.SecretaryIds?.Any() == true)
        {
            foreach (int secretaryId in request.SecretaryIds)
            {
                var secretaryAcc = await baseQuery
                                         .FirstOrDefaultAsync(x => x.UserId == secretaryId);

                if (secretaryAcc == null)
                    throw new BadRequestException($"کد حسابداری منشی با کد {secretaryId} به ثبت نرسیده است");

                result.SecretaryAcc.Add(secretaryAcc);
            }
        }

        return result;
    }

    #endregion

    #region GetTransactions

    /// <summary>
    /// Sends a transaction query to the accounting API with its object ids narrowed by type or by a
    /// single object, then maps the page and fills in names.
    /// </summary>
    public async Task<PagedList<GetCenterTransactionsResponse>> GetTransactionsAsync(GetCenterTransactionRequestDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // The mapper builds the API request from the incoming DTO; accObjIds may be overwritten by
        // the two steps below.
        AccountingGetTransactionsModel.Request apiRequest = _mapper.Map<AccountingGetTransactionsModel.Request>(request);
        await SetAccessToken(apiRequest);

        // A type alone expands to the list of that type's object ids. When an id is also given,
        // this step is skipped, because the next step sets the list anyway.
        if (request.AccountingObjectType.HasValue)
            if (!request.AccountingObjectId.HasValue)
                apiRequest.accObjIds = await GetAccountingObjectListByTypeAsync(request.AccountingObjectType.Value);


        // A single id takes precedence: type Doctor with id 42 sends accObjIds [42]. When neither
        // is set, accObjIds keeps whatever the mapper produced.
        if (request.AccountingObjectId.HasValue)
            apiRequest.accObjIds = [request.AccountingObjectId.Value];

        PagedList<AccountingGetTransactionsModel.Response> data = await _accountingApi.GetTransactionsAsync(apiRequest, false);

        // Only the list is mapped. Pagination and extra data are copied unchanged below, so page
        // counts reflect the remote result.
        var mappedResult = _mapper.Map<List<GetCenterTransactionsResponse>>(data.List);

        foreach (GetCenterTransactionsResponse item in mappedResult)
        {
            // Names are resolved one row at a time, with one awaited lookup per item on the page.
            item.AccountingObjectName = await GetAccountingObjectNameAsync(item.AccountingObjectId);
        }

        return new PagedList<GetCenterTransactionsResponse>
        {
            List = mappedResult,
            Pagination = data.Pagination,
            ExtraData = data.ExtraData
        };
    }

    #endregion

}
