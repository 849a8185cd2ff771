/*
 * Forwards general account, account group, subsidiary ledger and tax info calls to the external
 * accounting API through _accountingApi, and manages the accounting objects that tie local records
 * to that service. Most write and ledger methods first pass their request through SetAccessToken,
 * which gets a token for the current center from _accountingTokenService; GetAccessTokenAsync
 * instead reads a token stored in the CenterAccountingTokens table. CheckAccObjectCreation gates
 * the accounting object queries, and for bank, cost and staff types it first sends the center's
 * ids to AddAccountingObjectForAccountDocumentCreationAsync.
 * GetNoneGeneratedAccountingObjectsAsync gathers candidates for one type, and
 * CreateNoneGeneratedAccountingObjectsAsync checks the requested ids against them before sending a
 * creation request.
 */
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Application.DTOs.Responses.Patient;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.Helpers;
using VelraNo.Application.Models;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;
public partial class AlbenorAccountingService : IAlbenorAccountingService, IScopedDependency
{
    /// <summary>
    /// Forwards the request as given. SetAccessToken is not called here, so the request reaches the
    /// API with whatever AccessToken the caller set, unlike the update and delete methods below.
    /// </summary>
    public async Task<AccountingCreateGeneralAccount.Response> CreateGeneralAccountAsync(AccountingCreateGeneralAccount.Request request)
    {

        return await _accountingApi.CreateGeneralAccountAsync(request);
    }

    /// <summary>
    /// The null check runs before SetAccessToken because SetAccessToken writes into the request.
    /// The token must be set before the API call, since the request object carries it.
    /// </summary>
    public async Task UpdateGeneralAccountAsync(AccountingUpdateGeneralAccount.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        await SetAccessToken(request);

        await _accountingApi.UpdateGeneralAccountAsync(request);
    }

    public async Task DeleteGeneralAccountAsync(AccountingDeleteGeneralAccount.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        await SetAccessToken(request);

        await _accountingApi.DeleteGeneralAccountAsync(request);
    }


    /// <summary>
    /// A new, empty request is sent, so no token is attached by this method.
    /// </summary>
    public async Task<List<AccountingGetAccountTypes.Response>> GetAccountTypes()
    {

        return await _accountingApi.GetAccountTypes(new AccountingGetAccountTypes.Request());
    }

    public async Task<List<AccountingGetGeneralAccountGroupType.Response>> GetGeneralAccountGroupTypes()
    {

        return await _accountingApi.GetGeneralAccountGroupTypes(new AccountingGetGeneralAccountGroupType.Request());
    }

    public async Task<AccountingCreateGeneralAccountGroupModel.Response> CreateGeneralAccountGroupAsync(AccountingCreateGeneralAccountGroupModel.Request request)
    {

        return await _accountingApi.CreateGeneralAccountGroupAsync(request);
    }

    /// <summary>
    /// No null check is made here. A null request reaches SetAccessToken, which assigns to
    /// request.AccessToken.
    /// </summary>
    public async Task UpdateGeneralAccountGroupAsync(AccountingUpdateGeneralAccountGroupModel.Request request)
    {
        await SetAccessToken(request);

        await _accountingApi.UpdateGeneralAccountGroupAsync(request);
    }

    public async Task DeleteGeneralAccountGroupAsync(AccountingDeleteGeneralAccountGroupModel.Request request)
    {
        await SetAccessToken(request);

        await _accountingApi.DeleteGeneralAccountGroupAsync(request);
    }

    /// <summary>
    /// Resolves the current center, asks the token service for that center's JWT and copies its
    /// Token string onto the request. Every method that calls this must do so before the matching
    /// _accountingApi call, because the API call only sees the token through the request.
    /// </summary>
    private async ValueTask SetAccessToken(BaseAlbenorAccountingRequest request)
    {
        BaseCenterDto center = _centerService.GetCenterId();

        JwtToken? accountingToken = await _accountingTokenService.GetTokenAsync(center);

        request.AccessToken = accountingToken.Token;
    }

    /// <summary>
    /// The same lookup as the other overload, for requests answered for the center of the
    /// token.
    /// </summary>
    private async ValueTask SetAccessToken(BaseAlbenorAccountingByCenterRequest request)
    {
        BaseCenterDto center = _centerService.GetCenterId();

        JwtToken? accountingToken = await _accountingTokenService.GetTokenAsync(center);

        request.AccessToken = accountingToken.Token;
    }

    /// <summary>
    /// Only banking, administration cost, secretary, doctor and assistance types are pushed to the
    /// accounting service here. Insurance, patient and supplementary insurance types return true
    /// without a sync. Any other type, including null, returns false without any database or
    /// remote call.
    /// </summary>
    private async Task<bool> CheckAccObjectCreation(AccountingObjectType? accType)
    {
        if (accType == AccountingObjectType.Insurance
            || accType == AccountingObjectType.Patient
            || accType == AccountingObjectType.SupplementInsurance)
            return true;
        if (accType != AccountingObjectType.Bank
            && accType != AccountingObjectType.AdministrativeCost
            && accType != AccountingObjectType.Secretary
            && accType != AccountingObjectType.Doctor
            && accType != AccountingObjectType.Assistant)
            return false;
        // Only the list that matches accType is filled; the other id lists on the model stay as
        // the DTO creates them.
        var requestModel = new AddReceptionAccountingObjectDto();
        var centerInfo = _centerService.GetCenterId();
        // Banks and administrative costs are scoped by FilterCenter. Secretaries, assistants and
        // doctors are instead matched through their department, which must have both the center's
        // ClinicId and its OfficeId.
        if (accType == AccountingObjectType.Bank)
        {
            var banksList = await _context.Banks.AsNoTracking()
                .FilterCenter(centerInfo)
            .Select(x => x.Id)
            .ToListAsync();
            requestModel.Banks = [.. banksList];
        }

        if (accType == AccountingObjectType.AdministrativeCost)
        {
            var AdministrativeCostsList = await _context.AdministrativeCosts
                .AsNoTracking()
                .FilterCenter(centerInfo)
                .Select(x => x.Id)
                 .ToListAsync();
            requestModel.AdministrativeCosts = [.. AdministrativeCostsList];

        }
        if (accType == AccountingObjectType.Secretary)
        {
            var secretaryIds = await _context.SecretaryDepartments
                 .Where(x => x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId)
                .Select(x => x.SecretaryId)
            .ToListAsync();
            requestModel.SecretaryIds = [.. secretaryIds];
        }
        if (accType == AccountingObjectType.Assistant)
        {
            var assistantIds = await _context.AssistantDepartments
               .Where(x => x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId)

               .Select(x => x.AssistantId)
           .ToListAsync();
            requestModel.AssistantIds = [.. assistantIds.Select(x => x)];
        }
        if (accType == AccountingObjectType.Doctor)
        {
            var doctorIds = await _context.DoctorDepartments
                .Where(x => x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId)
               .Select(x => x.DoctorId)
           .ToListAsync();
            requestModel.DoctorIds = [.. doctorIds.Select(x => x)];
        }

        // For the five synced types, the result of the remote add becomes the gate value that
        // callers use to decide whether to go on.
        return await AddAccountingObjectForAccountDocumentCreationAsync(requestModel);
    }

    /// <summary>
    /// Returns an empty list when the gate fails. Otherwise it fetches objects with the token
    /// stored in the database, not the one from the token service. At most one of the three id
    /// filters is set: for AccType Patient and Id 42, PatientId is 42 and InsuranceId and
    /// SupplementInsuranceId are null. For Bank or Doctor all three are null and only Type filters.
    /// </summary>
    public async Task<List<AccountingGetAccountingObjectsModel.Response>> GetFinancialMismatchAccountsAsync(SearchAccountingFinancialMismatchRequestDto searchPatient)
    {
        bool onlineCreated = await CheckAccObjectCreation
             (searchPatient.AccType);
        if (!onlineCreated)
        {
            return [];

        }
        return await _accountingApi.GetAccountingObjectsListAsync(
            new AccountingGetAccountingObjectsModel.Request
            {
                AccessToken = await GetAccessTokenAsync(),
                InsuranceId = searchPatient.AccType == AccountingObjectType.Insurance
                ? searchPatient.Id
                : null,
                PatientId = searchPatient.AccType == AccountingObjectType.Patient
                ? searchPatient.Id
                : null,
                SupplementInsuranceId = searchPatient.AccType == AccountingObjectType.SupplementInsurance
                ? searchPatient.Id
                : null,
                Type = searchPatient.AccType
            });
    }

    public async Task<List<NoneGeneratedAccObjectResponseDto>> GetNoneGeneratedAccountingObjectsAsync(
        AccountingObjectType accType)
    {
        // The gate runs first. For bank, cost and staff types this can already push ids to the
        // accounting service before any candidate is read.
        bool onlineCreated = await CheckAccObjectCreation
        (accType);
        var centerInfo = _centerService.GetCenterId();
        if (onlineCreated)
        {
            // Every candidate list below is queried whatever accType is, and each is capped at 20
            // rows by Take(20). Only the list that matches accType is passed to
            // CreateAccountingObject.
            var GetAccObjectsBanks = await
                    _context.Banks
                    .AsNoTracking()
                    .FilterCenter(centerInfo)
                     .Select(x => new NoneGeneratedAccObjectResponseDto
                     {
                         Id = x.Id,
                         InitCode = null,
                         Name = x.Name,
                     })
                     .Take(20)
                     .ToListAsync();
            // All accounting objects of the current center are loaded once and shared by every
            // CreateAccountingObject call below.
            var AccObjects = await _context.AccountingObjects
                .AsNoTracking()
                .FilterCenter(centerInfo)
                .ToListAsync();
            // Only the CreateAccountingObject calls can add to this list. If none of them adds
            // anything, an empty list is returned.
            var validResult = new List<NoneGeneratedAccObjectResponseDto>();
            if (accType == AccountingObjectType.Bank)
            {
                await CreateAccountingObject(AccObjects, validResult, GetAccObjectsBanks, AccountingObjectType.Bank);
            }
            var GetAccObjectsAdministrationCost = await
                     _context.AdministrativeCosts
                     .AsNoTracking()
                     .FilterCenter(centerInfo)
                      .Select(x => new NoneGeneratedAccObjectResponseDto
                      {
                          Id = x.Id,
                          InitCode = null,
                          Name = x.Title,
                      })
                      .Take(20)
                      .ToListAsync();
            if (accType == AccountingObjectType.AdministrativeCost)
            {
                await CreateAccountingObject(AccObjects, validResult, GetAccObjectsAdministrationCost, AccountingObjectType.AdministrativeCost);

            }
            // The name is built by joining the user's first and last names with no separator, for example "Sara"
            // and "Karimi" give "SaraKarimi". DoctorId is copied from Id because the create step
            // reads DoctorId.
            var GetAccObjectsDoctors = await
                     _context.Doctors
                     .AsNoTracking()
                     .Where(x => _context.DoctorDepartments.Any(d => d.DoctorId == x.Id && d.Department.ClinicId == centerInfo.ClinicId && d.Department.OfficeId == centerInfo.OfficeId))
                      .Select(x => new NoneGeneratedAccObjectResponseDto
                      {
                          Id = x.Id,
                          DoctorId = x.Id,
                          InitCode = null,
                          Name = $"{x.User.FirstName}{x.User.LastName}",
                      })
                      .Take(20)
                      .ToListAsync();
            if (accType == AccountingObjectType.Doctor)
            {
                await CreateAccountingObject(AccObjects, validResult, GetAccObjectsDoctors, AccountingObjectType.Doctor);
            }
            // Patients, insurances and supplementary insurances are read without the center
            // filter. PatientId is set equal to Id because the create step reads PatientId.
            var GetAccObjectsPatient = await
            _context.Patients
            .AsNoTracking()
            .Select(x => new NoneGeneratedAccObjectResponseDto
            {
                Id = x.Id,
                PatientId = x.Id,
                InitCode = null,
                Name = $"{x.User.FirstName}{x.User.LastName}",
            }).Take(20).ToListAsync();
            if (accType == AccountingObjectType.Patient)
            {
                await CreateAccountingObject(AccObjects, validResult, GetAccObjectsPatient, AccountingObjectType.Patient);
            }
            // No source entity holds an initial code, so InitCode stays empty for every kind.
            var GetAccObjectsInsurance = await
                _context.Insurances
                .AsNoTracking()
                 .Select(x => new NoneGeneratedAccObjectResponseDto
                 {
                     Id = x.Id,
                     InitCode = null,
                     Name = x.Name,
                 })
                 .Take(20)
                 .AsNoTracking()
                 .ToListAsync();
            if (accType == AccountingObjectType.Insurance)
            {
                await CreateAccountingObject(AccObjects, validResult, GetAccObjectsInsurance, AccountingObjectType.Insurance);
            }
            // Secretaries and assistants are read through their department links, so Id holds the
            // secretary or assistant id, not the link row id.
            var GetAccObjectsSecretaries = await
                _context.SecretaryDepartments
                .AsNoTracking()
                .Where(x => x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId)
                .Select(x => new NoneGeneratedAccObjectResponseDto
                {
                    Id = x.SecretaryId,
                    InitCode = null,
                    Name = $"{x.Secretary.FirstName}{x.Secretary.LastName}",
                }).Take(20)
                .AsNoTracking()
                .ToListAsync();
            if (accType == AccountingObjectType.Secretary)
            {
                await CreateAccountingObject(AccObjects, validResult, GetAccObjectsSecretaries, AccountingObjectType.Secretary);
            }
            var GetAccObjectsAssistances = await
                _context.AssistantDepartments
                .AsNoTracking()
                .Where(x => x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId)
                .Select(x => new NoneGeneratedAccObjectResponseDto
                {
                    Id = x.AssistantId,
                    InitCode = null,
                    Name = $"{x.Assistant.FirstName}{x.Assistant.LastName}",
                }).Take(20)
                .ToListAsync();

            if (accType == AccountingObjectType.Assistant)
            {
                await CreateAccountingObject(AccObjects, validResult, GetAccObjectsAssistances, AccountingObjectType.Assistant);
            }
            var GetAccObjectsSupplementInsurance = await
                _context.SupplementaryInsurances
                .AsNoTracking()
                 .Select(x => new NoneGeneratedAccObjectResponseDto
                 {
                     Id = x.Id,
                     InitCode = null,
                     Name = x.Title,
                 })
                 .Take(20)
                 .ToListAsync();
            if (accType == AccountingObjectType.SupplementInsurance)
            {
                await CreateAccountingObject(AccObjects, validResult, GetAccObjectsSupplementInsurance, AccountingObjectType.SupplementInsurance);
            }
            return validResult;

        }
        else
        {
            // Reached when the gate returns false. For example, accType Other fails both type
            // checks in CheckAccObjectCreation, so only the center lookup runs before this empty
            // result.
            return [];
        }
    }

    public async Task CreateNoneGeneratedAccountingObjectsAsync(CreateNoneGeneratedAccountingObjectRequestDto request)
    {
        // This runs the full gate and candidate search, including any remote push that
        // CheckAccObjectCreation makes, before the requested ids are checked.
        var noneGeneratedAccObjects = await GetNoneGeneratedAccountingObjectsAsync(request.Type);
        var validResult = noneGeneratedAccObjects;
        // noneIds holds the requested ids that are not among the candidates, and notCreated holds
        // the candidates that were requested. For example, with requested ids [3, 7] and candidate
        // ids [3, 5], noneIds is [7], so the request is rejected, and notCreated is the entry with
        // Id 3.
        var noneIds = request.Ids.Where(x => validResult.All(v => v.Id != x)).ToList();

        var notCreated = validResult.Where(x => request.Ids.Contains(x.Id)).ToList();

        // Any unknown id rejects the whole request with a BadRequestException that lists the ids
        // joined by commas. In that case nothing is sent to the accounting service.
        if (noneIds.Any())
        {
            throw new BadRequestException("کد  " + string.Join(',', noneIds) + " نامعتبر می باشد");
        }

        var request2 = new AddReceptionAccountingObjectDto();

        // Doctor and patient ids come from the matched candidates' DoctorId and PatientId values.
        // Every other type sends request.Ids as given, which the check above has already limited
        // to known candidates.
        switch (request.Type)
        {
            case AccountingObjectType.Insurance:
                request2.InsuranceIds = request.Ids;
                break;
            case AccountingObjectType.Bank:
                request2.Banks = request.Ids;
                break;
            case AccountingObjectType.Doctor:
                request2.DoctorIds = [.. notCreated.Select(x => x.DoctorId!.Value)];
                break;
            case AccountingObjectType.Patient:
                request2.PatientIds = [.. notCreated.Select(x => x.PatientId!.Value)];
                break;
            case AccountingObjectType.Assistant:
                request2.AssistantIds = request.Ids;
                break;
            case AccountingObjectType.Secretary:
                request2.SecretaryIds = request.Ids;
                break;
            case AccountingObjectType.AdministrativeCost:
                request2.AdministrativeCosts = request.Ids;
                break;
            case AccountingObjectType.SupplementInsurance:
                request2.SupplementInsuranceIds = request.Ids;
                break;
            // Types such as Other always give an empty candidate list. With any ids they are
            // rejected above, so this default is reached only when request.Ids is empty.
            default:
                throw new BadRequestException("نوع  حساب ارسال شده معتبر نمی باشد");
        }

        await AddAccountingObjectForAccountDocumentCreationAsync(request2);
    }

    /// <summary>
    /// The token is looked up by ClinicId when the center has one, and by OfficeId otherwise. The
    /// first matching row is used.
    /// </summary>
    public async Task<string> GetAccessTokenAsync()
    {
        var centerInfo = _centerService.GetCenterId();

        var accessToken = await _context.CenterAccountingTokens
           .Where(x => centerInfo.ClinicId != null ? x.ClinicId == centerInfo.ClinicId : x.OfficeId == centerInfo.OfficeId)
           .Select(x => x.AccessToken)
           .FirstOrDefaultAsync();

        // A missing row, an empty token or a whitespace-only token all raise a BadRequestException
        // instead of returning a value.
        if (string.IsNullOrWhiteSpace(accessToken))
        {
            throw new BadRequestException("اطلاعات این مرکز در سرویس حسابداری به ثبت نرسیده است");
        }

        return accessToken;
    }



    /// <summary>
    /// Resolves the kind of a stored accounting object for the current center, returning Unspecific
    /// when no object with that id exists in the center.
    /// </summary>
    private async Task<AccountingObjectType> GetAccountingObjectTypeByIdAsync(int accountingObjectId)
    {
        var centerInfo = _centerService.GetCenterId();
        var accObject = await _context.AccountingObjects
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.AccountingObjectId == accountingObjectId);
        if (accObject is null)
        {
            return AccountingObjectType.Unspecific;
        }
        // For objects linked to a user, doctor is checked before patient, then the secretary and
        // assistant user types. A user that is both doctor and patient is reported as Doctor.
        if (accObject.UserId.HasValue)
        {
            if (await _context.Doctors.AnyAsync(x => x.UserId == accObject.UserId))
                return AccountingObjectType.Doctor;
            if (await _context.Patients.AnyAsync(x => x.UserId == accObject.UserId))
                return AccountingObjectType.Patient;
            if (await _context.Users.AnyAsync(x => x.Id == accObject.UserId && x.UserTypes.Any(t => t.UserTypeId == AppUserType.Secretary)))
                return AccountingObjectType.Secretary;
            if (await _context.Users.AnyAsync(x => x.Id == accObject.UserId && x.UserTypes.Any(t => t.UserTypeId == AppUserType.Assistant)))
                return AccountingObjectType.Assistant;
        }
        // The remaining checks run in a fixed order: insurance, supplementary insurance,
        // administrative cost, accounting person (reported as Other), then bank. An object with
        // both InsuranceId and BankId set is reported as Insurance. A user-linked object that
        // matches none of the four user kinds also falls through to these checks, and ends as None
        // if they all fail.
        if (accObject.InsuranceId.HasValue)
            return AccountingObjectType.Insurance;
        if (accObject.SupplementInsuranceId.HasValue)
            return AccountingObjectType.SupplementInsurance;
        if (accObject.AdministrativeCost is not null)
            return AccountingObjectType.AdministrativeCost;
        if (accObject.AccountingPersonId.HasValue)
            return AccountingObjectType.Other;
        if (accObject.BankId.HasValue)
            return AccountingObjectType.Bank;
        return AccountingObjectType.None;
    }

    #region *** Accounting ***

    /// <summary>
    /// Each ledger method follows the same order: null check, then the token from SetAccessToken,
    /// then the API call.
    /// </summary>
    public async Task UpdateSubsidiaryAccountLedgerAsync(AccountingCreateSubsidiaryAccountLedgerModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        await SetAccessToken(request);

        await _accountingApi.UpdateSubsidiaryAccountLedgerAsync(request);
    }

    public async Task<List<AccountingGetSubsidiaryAccountLedgerModel.Response>?> GetSubsidiaryAccountLedgerAsync(AccountingGetSubsidiaryAccountLedgerModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        await SetAccessToken(request);

        return await _accountingApi.GetSubsidiaryAccountLedgerAsync(request);
    }

    public async Task DeleteSubsidiaryAccountLedgerAsync(AccountingDeleteSubsidiaryAccountLedgerModel.Request request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        await SetAccessToken(request);

        await _accountingApi.DeleteSubsidiaryAccountLedgerAsync(request);
    }
    #endregion

    #region *** Tax Info Handler ***

    /// <summary>
    /// Sets the token and forwards the request without a null check first.
    /// </summary>
    public async Task UpdateTaxInfoAsync(AccountingUpdateTaxInfoModel.Request request)
    {
        await SetAccessToken(request);

        await _accountingApi.UpdateTaxInfoAsync(request);
    }

    /// <summary>
    /// A fresh, empty request is sent, and no token is attached by this method.
    /// </summary>
    public async Task<AccountingGetTaxInfoModel.Response?> GetTaxInfoAsync()
    {
        return await _accountingApi.GetTaxInfoAsync(new AccountingGetTaxInfoModel.Request());
    }


    #endregion

}
