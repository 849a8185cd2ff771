/*
 * Manages pharmacy sale factors (create, edit, read, list, delete) and keeps warehouse stock and
 * an external accounting document in line with each factor. Create and update share one pipeline.
 * ValidateSaleFactorAsync forces a single insurance and supplement insurance across all lines,
 * CalculateMaterialPrice replaces line prices with amounts computed from stored insurance terms,
 * and the paid amount is then checked against the payable amount. Factor rows and stock changes
 * are wrapped in a database transaction. The accounting document is created through a separate
 * service, so it is deleted explicitly when a later step throws. Every lookup by id or list is
 * narrowed to the current center and to factors flagged as pharmacy.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.CustomId;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.DTOs.Requests.MaterialInsuranceAmount;
using VelraNo.Application.DTOs.Requests.Pharmacy;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public class PharmacyFactorService : IPharmacyFactorService, IScopedDependency
{
    /// <summary>
    /// Context whose transaction wraps the factor writes below. Saves made by other injected
    /// services fall under that transaction only if they use this same context instance.
    /// </summary>
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    private readonly ICustomIdService _customIdService;
    private readonly IWarehouseService _warehouseService;
    private readonly IMaterialInsuranceAmountService _materialInsuranceService;
    /// <summary>
    /// Used in this class only to delete accounting documents; creating them goes through
    /// _wareHouseAccService.
    /// </summary>
    private readonly IAlbenorAccountingService _albenorAccountingService;
    private readonly ICenterService _centerService;
    private readonly IWareHouseAccountDocumentService _wareHouseAccService;

    public PharmacyFactorService(ApplicationDbContext context, IMapper mapper,
        ICustomIdService customIdService,
        IWarehouseService warehouseService,
        IMaterialInsuranceAmountService materialInsuranceService,
        IAlbenorAccountingService albenorAccountingService,
        ICenterService centerService,
        IWareHouseAccountDocumentService wareHouseAccService)
    {
        _context = context;
        _mapper = mapper;
        _customIdService = customIdService;
        _warehouseService = warehouseService;
        _materialInsuranceService = materialInsuranceService;
        _albenorAccountingService = albenorAccountingService;
        _centerService = centerService;
        _wareHouseAccService = wareHouseAccService;
    }

    /// <summary>
    /// Saves a new pharmacy factor, optionally creates its accounting document, decreases stock for
    /// each line and returns the tracked entity.
    /// </summary>
    public async Task<SaleFactor> CreateAsync(CreatePharmacyFactorDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // Validation writes InsuranceId and SupplementInsuranceId onto the request, so the mapping
        // below carries them into the entity.
        await ValidateSaleFactorAsync(request);

        // Read without tracking because only the department's clinic and office ids are copied
        // from it.
        Warehouse? warehouse = await _context.Warehouse
            .AsNoTracking()
            .Include(x => x.Department)
            .FirstOrDefaultAsync(x => x.Id == request.WareHouseId);

        if (warehouse == null)
            throw new BadRequestException("کد انبار وارد شده صحیح نمی باشد");

        // Leaving the method without reaching CommitAsync disposes the transaction uncommitted,
        // which rolls back the factor row saved below.
        await using var transaction = await _context.Database.BeginTransactionAsync();

        // Runs before the paid check and the mapping, so the stored lines carry computed prices
        // and shares rather than the values sent in.
        await CalculateMaterialPrice(request);
        // Payable is taken from the request as sent. Example: Paid 120 against Payable 100 is
        // rejected, while Paid 100 against Payable 100 passes.
        if (request.Paid > (decimal)request.Payable)
        {
            throw new BadRequestException("مجموع مبلغ پرداختی نمی تواند بیشتر از مبلغ فاکتور باشد");
        }

        var pharmacyFactor = _mapper.Map<SaleFactor>(request);
        pharmacyFactor.ClinicId = warehouse.Department?.ClinicId;
        pharmacyFactor.OfficeId = warehouse.Department?.OfficeId;
        pharmacyFactor.Pharmacy = true;

        _context.SaleFactors.Add(pharmacyFactor);
        // This first save assigns pharmacyFactor.Id, which the custom id, the accounting document
        // and every stock decrease below depend on.
        await _context.SaveChangesAsync();

        int customId = await _customIdService.AddNewSaleFactorIdAsync(
            new GetCustomIdObj(pharmacyFactor.Id));

        int? accountDocId = null;
        // The document is added only when this setting check returns true; otherwise
        // AccountDocumentId stays null and can be added later with CreateAccountDocumentAsync.
        if (await _wareHouseAccService.AutoAddSaleFactorAccountDocumentAsync())
        {
            accountDocId = await _wareHouseAccService.AddPharmacyFactorAccountDocumentAsync(
                request, customId);
            pharmacyFactor.AccountDocumentId = accountDocId;
        }

        // The try covers the stock decreases and the commit. The accounting document is outside
        // the database transaction, so the catch deletes it by id before rethrowing.
        try
        {
            foreach (var item in request.SaleFactorDetails)
            {
                var materialInsurance = await _context.MaterialInsuranceAmount
                    .Where(x => x.Id == item.MaterialInsuranceAmountId)
                    .Select(x => new
                    {
                        x.MaterialId
                    })
                    .FirstOrDefaultAsync();

                if (materialInsurance == null)
                    throw new BadRequestException("اطلاعات مواد مصرفی یافت نشد");

                // Takes Count sub-units of the line's material from the request's warehouse,
                // tagged with this factor's id so that RollBackWareHouseOperationAsync can later
                // find the operation by factor and material.
                await _warehouseService.DecreaseMaterialInventoryCountAsync(new UpdateMaterialInventoryCountDto
                {
                    MaterialId = materialInsurance.MaterialId,
                    WareHouseId = request.WareHouseId,
                    SubUnitCount = item.Count,
                    SaleFactorId = pharmacyFactor.Id
                });
            }

            await transaction.CommitAsync();
        }
        catch (Exception)
        {
            if (accountDocId != null)
            {
                await _albenorAccountingService.DeleteAccountDocumentAsync(
                    new AccountingDeleteAccountDocumentModel.Request()
                    {
                        AccountDocumentId = accountDocId.Value
                    });
            }

            // A bare throw keeps the original exception and stack trace for the caller.
            throw;
        }

        return pharmacyFactor;
    }

    /// <summary>
    /// Replaces a stored pharmacy factor's lines and header with the request. It first undoes the
    /// old stock operations and then applies the new ones.
    /// </summary>
    public async Task UpdateAsync(UpdatePharmacyFactorDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        await ValidateSaleFactorAsync(request);

        Warehouse? warehouse = await _context.Warehouse
            .AsNoTracking()
            .Include(x => x.Department)
            .FirstOrDefaultAsync(x => x.Id == request.WareHouseId);

        if (warehouse == null)
            throw new BadRequestException("کد انبار وارد شده صحیح نمی باشد");

        await CalculateMaterialPrice(request);

        if (request.Paid > (decimal)request.Payable)
        {
            throw new BadRequestException("مجموع مبلغ پرداختی نمی تواند بیشتر از مبلغ فاکتور باشد");
        }

        BaseCenterDto center = _centerService.GetCenterId();
        // Because of the center filter and the Pharmacy flag, a factor from another center or a
        // non-pharmacy factor is reported as not found.
        SaleFactor? saleFactor = await _context.SaleFactors.FilterCenter(center)
            .Include(x => x.SaleFactorDetails)
            .ThenInclude(x => x.MaterialInsuranceAmount)
            .Include(x => x.Payments)
            .FirstOrDefaultAsync(x => x.Pharmacy && x.Id == request.Id);

        if (saleFactor == null)
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");

        // Editing is refused while a document exists; DeleteAccountDocumentAsync must clear it
        // first.
        if (saleFactor.AccountDocumentId != null)
            throw new BadRequestException(
                "جهت ویرایش ابتدا اقدام به حذف سند حسابداری مرتبط نمایید");

        await using var transaction = await _context.Database.BeginTransactionAsync();

        // Each stored line's warehouse operation for this factor and material is rolled back
        // before the new lines decrease stock again.
        foreach (var item in saleFactor.SaleFactorDetails)
        {
            await _warehouseService.RollBackWareHouseOperationAsync(
                new RollbackWarehouseOperationDto()
                {
                    MaterialId = item.MaterialInsuranceAmount.MaterialId,
                    SaleFactorId = saleFactor.Id
                });
        }

        // A line whose insurance amount row is missing throws here. The uncommitted transaction is
        // then disposed, which rolls it back.
        foreach (var item in request.SaleFactorDetails)
        {
            var materialInsurance = await _context
                .MaterialInsuranceAmount
                .Where(x => x.Id == item.MaterialInsuranceAmountId)
                .Select(x => new
                {
                    x.MaterialId
                })
                .FirstOrDefaultAsync();

            if (materialInsurance == null)
                throw new BadRequestException("اطلاعات مواد مصرفی یافت نشد");

            await _warehouseService.DecreaseMaterialInventoryCountAsync(
                new UpdateMaterialInventoryCountDto
                {
                    MaterialId = materialInsurance.MaterialId,
                    WareHouseId = request.WareHouseId,
                    SubUnitCount = item.Count,
                    SaleFactorId = saleFactor.Id
                });
        }

        // Old detail rows are marked for removal; the mapping below then copies the request onto
        // the tracked factor.
        _context.SaleFactorDetails.RemoveRange(saleFactor.SaleFactorDetails);

        // A request without SaleDate takes the stored date before mapping, so the factor keeps its
        // original sale date.
        request.SaleDate ??= saleFactor.SaleDate;
        _mapper.Map(request, saleFactor);

        saleFactor.ClinicId = warehouse.Department?.ClinicId;
        saleFactor.OfficeId = warehouse.Department?.OfficeId;
        saleFactor.Pharmacy = true;

        int? accountDocId = null;
        if (await _wareHouseAccService.AutoAddSaleFactorAccountDocumentAsync())
        {
            // Reuses the factor's existing CustomId; GetValueOrDefault passes 0 when the factor
            // has none.
            accountDocId = await _wareHouseAccService.AddPharmacyFactorAccountDocumentAsync(
                request, saleFactor.CustomId.GetValueOrDefault());
            saleFactor.AccountDocumentId = accountDocId;
        }

        _context.SaleFactors.Update(saleFactor);

        // The commit runs only if the save succeeds. On any failure, a document created in this
        // call is deleted before the exception is rethrown.
        try
        {
            await _context.SaveChangesAsync();
            await transaction.CommitAsync();
        }
        catch (Exception)
        {
            if (accountDocId != null)
            {
                await _albenorAccountingService.DeleteAccountDocumentAsync(
                    new AccountingDeleteAccountDocumentModel.Request()
                    {
                        AccountDocumentId = accountDocId.Value
                    });
            }

            throw;
        }
    }

    /// <summary>
    /// Loads one pharmacy factor of the current center with its doctor, patient, lines with
    /// materials, and payments with banks. It throws BadRequestException when no factor matches.
    /// </summary>
    public async Task<GetPharmacyFactorByIdDto> GetByIdAsync(int id)
    {
        BaseCenterDto center = _centerService.GetCenterId();
        // AsSplitQuery loads the detail and payment collections in separate SQL queries instead of
        // one wide join. AsNoTracking fits because the entity is only mapped to a DTO.
        SaleFactor? data = await _context.SaleFactors.FilterCenter(center)
            .Include(x => x.PharmacyDoctor)
            .ThenInclude(x => x.User)
            .Include(x => x.Patient)
            .ThenInclude(x => x.User)
            .Include(x => x.SaleFactorDetails)
            .ThenInclude(x => x.MaterialInsuranceAmount)
            .ThenInclude(x => x.Material)
            .Include(x => x.Payments)
            .ThenInclude(x => x.Bank)
            .AsNoTracking()
            .AsSplitQuery()
            .FirstOrDefaultAsync(x => x.Pharmacy && x.Id == id);

        if (data == null)
        {
            throw new BadRequestException("اطلاعات مورد نظر یافت نشد");
        }

        return _mapper.Map<GetPharmacyFactorByIdDto>(data);
    }

    /// <summary>
    /// Builds a filtered, ordered query of the current center's pharmacy factors and returns one
    /// page of it mapped to DTOs.
    /// </summary>
    public async Task<PagedList<GetPharmacyFactorDto>> GetAsync(GetPharmacyFactorsParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        BaseCenterDto center = _centerService.GetCenterId();

        // The default order is CustomId descending, so the newest numbered factors come first
        // unless a sort is requested below.
        IQueryable<SaleFactor> query = _context.SaleFactors.FilterCenter(center)
            .AsQueryable()
            .Include(x => x.Insurance)
            .Include(x => x.SupplementInsurance)
            .Include(x => x.Patient)
            .ThenInclude(x => x.User)
            .Include(x => x.PharmacyDoctor)
            .ThenInclude(x => x.User)
            .Where(x => x.Pharmacy)
            .OrderByDescending(x => x.CustomId);

        if (request.From != null)
        {
            // Only the date part of SaleDate is compared, so every sale on the From day passes
            // whatever its time. The same holds for an UpTo value given at midnight.
            query = query.Where(x => x.SaleDate.Date >= request.From);
        }

        if (request.UpTo != null)
        {
            query = query.Where(x => x.SaleDate.Date <= request.UpTo);
        }

        if (request.MaterialId != null)
        {
            // Keeps factors that have at least one line whose insurance amount row belongs to the
            // requested material.
            query = query.Where(x =>
                x.SaleFactorDetails.Any(d => d.MaterialInsuranceAmount.MaterialId == request.MaterialId));
        }

        if (request.DebtMoreThan != null)
        {
            // The comparison is inclusive: with DebtMoreThan = 500, a factor whose Balance is
            // exactly 500 is kept.
            query = query.Where(x =>
                x.Balance >= request.DebtMoreThan);
        }

        // A sort is applied only when both OrderBy and OrderType are given. OrderBy on the ordered
        // query replaces CustomId as the primary sort, and any other combination keeps the default
        // order.
        if (request.OrderBy != null && request.OrderType != null)
        {
            query = request.OrderBy switch
            {
                Order_By.AccountDocument => request.OrderType switch
                {
                    Order_Type.Ascending => query.OrderBy(_ => _.AccountDocumentId),
                    Order_Type.Descending => query.OrderByDescending(_ => _.AccountDocumentId),
                    _ => query
                },

                Order_By.CreateDate => request.OrderType switch
                {
                    Order_Type.Ascending => query.OrderBy(_ => _.CreateDate),
                    Order_Type.Descending => query.OrderByDescending(_ => _.CreateDate),
                    _ => query
                },

                _ => query
            };
        }

        return await query.ToPagedList<SaleFactor, GetPharmacyFactorDto>(
            _mapper,
            request.PageNumber, request.PageSize);
    }

    /// <summary>
    /// Deletes a pharmacy factor with its payments and lines after restoring the stock taken for
    /// each line, then deletes its accounting document if one exists.
    /// </summary>
    public async Task DeleteAsync(int factorId)
    {
        BaseCenterDto center = _centerService.GetCenterId();
        SaleFactor? data = await _context.SaleFactors.FilterCenter(center)
            .Include(x => x.SaleFactorDetails)
            .ThenInclude(x => x.MaterialInsuranceAmount)
            .Include(x => x.WareHouseTransactions)
            .Include(x => x.Payments)
            .FirstOrDefaultAsync(x => x.Pharmacy && x.Id == factorId);

        if (data == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        // Stock is restored per line while the lines and their MaterialIds are still loaded,
        // before the rows are removed.
        foreach (var item in data.SaleFactorDetails)
        {
            await _warehouseService.RollBackWareHouseOperationAsync(
                new RollbackWarehouseOperationDto()
                {
                    SaleFactorId = data.Id,
                    MaterialId = item.MaterialInsuranceAmount.MaterialId
                });
        }

        // Payments, lines and the factor are removed together and written in a single
        // SaveChangesAsync.
        _context.SaleFactorPayments.RemoveRange(data.Payments);
        _context.SaleFactorDetails.RemoveRange(data.SaleFactorDetails);
        _context.SaleFactors.Remove(data);

        await _context.SaveChangesAsync();

        // Runs after the local delete is saved, reading AccountDocumentId from the entity still
        // held in memory.
        if (data.AccountDocumentId != null)
        {
            await _albenorAccountingService.DeleteAccountDocumentAsync(
                new AccountingDeleteAccountDocumentModel.Request()
                {
                    AccountDocumentId = data.AccountDocumentId.Value
                });
        }
    }

    /// <summary>
    /// Creates an accounting document for an existing pharmacy factor. It rebuilds the create
    /// request from the stored factor, so the same AddPharmacyFactorAccountDocumentAsync used by
    /// create and update can run.
    /// </summary>
    public async Task CreateAccountDocumentAsync(int factorId)
    {
        BaseCenterDto center = _centerService.GetCenterId();
        SaleFactor? data = await _context.SaleFactors.FilterCenter(center)
            .Include(x => x.SaleFactorDetails)
            .ThenInclude(x => x.MaterialInsuranceAmount)
            .Include(x => x.Payments)
            .FirstOrDefaultAsync(x => x.Pharmacy && x.Id == factorId);

        if (data == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        // A factor holds at most one document; creating a new one requires deleting the old one
        // first.
        if (data.AccountDocumentId != null)
        {
            throw new BadRequestException(
                "برای این مورد قبلا سند ثبت شده است. جهت ثبت مجدد, ابتدا اقدام به حذف سند مرتبط نمایید");
        }

        // The .Value and ! accesses on PatientId, PharmacyDoctorId, PrescriptionDate,
        // PrescriptionDeliveredDate and PrescriptionValidityDate throw InvalidOperationException
        // when the stored value is null. Only factors with all of these filled can get a document.
        int accountDocId = await _wareHouseAccService.AddPharmacyFactorAccountDocumentAsync(
            new CreatePharmacyFactorDto()
            {
                WareHouseId = data.WareHouseId,
                Description = data.Description,
                PatientId = data.PatientId.Value,
                SaleDate = data.SaleDate,
                Paid = data.Paid, Payable = data.Payable, Discount = data.Discount, FactorSum = data.FactorSum, InsuranceShareAmount = data.InsuranceShareAmount, SupplementInsuranceShareAmount = data.SupplementInsuranceShareAmount,
                InsuranceId = data.InsuranceId,
                TechnicalAmount = data.TechnicalAmount,
                SupplementInsuranceId = data.SupplementInsuranceId,
                Payments = data.Payments.Select(x => new FactorPayments()
                {
                    Amount = (decimal)x.Amount,
                    BankId = x.BankId
                }).ToList(),
                SaleFactorDetails = data.SaleFactorDetails.Select(x => new SaleFactorDetailDto()
                {
                    MaterialInsuranceAmountId = x.MaterialInsuranceAmountId,
                    UnitPrice = (decimal)x.UnitPrice,
                    InsuranceShareAmount = x.InsuranceShareAmount,
                    SupplementInsuranceShareAmount = x.SupplementInsuranceShareAmount,
                    UserShareAmount = x.UserShareAmount,
                    Count = x.Count,
                    Discount = x.Discount
                }).ToList(),
                PharmacyDoctorId = data.PharmacyDoctorId.Value,
                PrescriptionDate = data.PrescriptionDate!.Value.Date,
                BookletPageNumber = data.BookletPageNumber,
                BookletSerialNumber = data.BookletSerialNumber,
                BookletValidityDate = data.BookletValidityDate,
                PrescriptionDeliveredDate = data.PrescriptionDeliveredDate!.Value,
                PrescriptionValidityDate = data.PrescriptionValidityDate!.Value.Date
            },
            data.CustomId.GetValueOrDefault());

        // The factor is tracked, so setting the id and saving writes it to the row.
        data.AccountDocumentId = accountDocId;
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Deletes a pharmacy factor's accounting document in the external service, then clears the id
    /// locally.
    /// </summary>
    public async Task DeleteAccountDocumentAsync(int factorId)
    {
        BaseCenterDto center = _centerService.GetCenterId();
        SaleFactor? data = await _context.SaleFactors.FilterCenter(center)
            .FirstOrDefaultAsync(x => x.Pharmacy && x.Id == factorId);

        if (data == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        if (data.AccountDocumentId == null)
        {
            throw new BadRequestException("برای این مورد سندی ثبت نشده است");
        }

        // Runs before the local change; if it throws, the factor keeps its AccountDocumentId and
        // nothing is saved.
        await _albenorAccountingService.DeleteAccountDocumentAsync(
            new AccountingDeleteAccountDocumentModel.Request()
            {
                AccountDocumentId = data.AccountDocumentId.Value
            });

        data.AccountDocumentId = null;
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Settles one insurance id and one supplement insurance id for the whole request, rejects
    /// lines that differ from them, and writes both values onto the request.
    /// </summary>
    private async Task ValidateSaleFactorAsync(CreatePharmacyFactorDto request)
    {
        // While uniqueInsuranceId is 0 or 1, it counts as not yet settled and is replaced by the
        // next line's insurance id. The supplement id is settled by the first non-null value seen.
        int uniqueInsuranceId = 0;
        int? uniqueSupplementInsuranceId = null;

        foreach (var item in request.SaleFactorDetails)
        {
            // The first pass stops early once the insurance id is settled to something other than
            // 0 or 1 and a supplement id has been found.
            if (uniqueInsuranceId != 0 && uniqueInsuranceId != 1 && uniqueSupplementInsuranceId.HasValue)
                break;

            var firstInsurance = await _context.MaterialInsuranceAmount
                .Where(x => x.Id == item.MaterialInsuranceAmountId)
                .Select(x => new
                {
                    x.InsuranceId,
                    x.SupplementInsuranceId
                })
                .FirstOrDefaultAsync();

            // Example: lines with insurance ids 1 and 5 leave uniqueInsuranceId at 5. The second
            // pass then rejects the first line, because 1 differs from 5.
            if (uniqueInsuranceId == 0 || uniqueInsuranceId == 1)
                uniqueInsuranceId = firstInsurance.InsuranceId;

            if (!uniqueSupplementInsuranceId.HasValue)
                uniqueSupplementInsuranceId = firstInsurance.SupplementInsuranceId;
        }

        // The second pass checks every line against the settled values. Example: lines (insurance
        // 3, supplement null) and (insurance 3, supplement 7) settle to 3 and 7, and both lines
        // pass.
        foreach (var item in request.SaleFactorDetails)
        {
            var materialInsurance = await _context.MaterialInsuranceAmount
                .Where(x => x.Id == item.MaterialInsuranceAmountId)
                .Select(x => new
                {
                    x.InsuranceId,
                    x.SupplementInsuranceId
                })
                .FirstOrDefaultAsync();

            if (materialInsurance.InsuranceId != uniqueInsuranceId)
            {
                throw new BadRequestException(
                    "فروش مواد مصرفی با بیمه های مختلف در یک فاکتور مجاز نمی باشد");
            }

            // A line with no supplement insurance is accepted whatever supplement id was settled;
            // only a different non-null value is rejected.
            if (materialInsurance.SupplementInsuranceId != null &&
                materialInsurance.SupplementInsuranceId != uniqueSupplementInsuranceId)
            {
                throw new BadRequestException(
                    "فروش مواد مصرفی با بیمه های تکمیلی مختلف در یک فاکتور مجاز نمی باشد");
            }
        }

        // With an empty SaleFactorDetails list, neither loop runs, so InsuranceId is set to 0 and
        // SupplementInsuranceId to null.
        request.InsuranceId = uniqueInsuranceId; //Has value
        request.SupplementInsuranceId = uniqueSupplementInsuranceId;
    }

    /// <summary>
    /// For each line, loads the stored insurance terms of its insurance amount row, passes them
    /// with the count to CalculatePriceAsync, and writes the unit price and the three shares back
    /// onto the request line.
    /// </summary>
    private async Task CalculateMaterialPrice(CreatePharmacyFactorDto request)
    {
        foreach (var item in request.SaleFactorDetails)
        {
            MaterialInsuranceAmount materialInsuranceAmount = await _context.MaterialInsuranceAmount
                .AsNoTracking()
                .Where(x => x.Id == item.MaterialInsuranceAmountId)
                .FirstOrDefaultAsync();

            var calculatedResult = await _materialInsuranceService.CalculatePriceAsync(
                new CalculateMaterialInsuranceAmountDto()
                {
                    Count = item.Count,
                    MaterialId = materialInsuranceAmount.MaterialId,
                    PaymentMethod = materialInsuranceAmount.PaymentMethod,
                    InsurancePercent = materialInsuranceAmount.InsurancePercent,
                    InsurancePaymentCeiling = materialInsuranceAmount.InsurancePaymentCeiling,
                    InsuranceFixedAmount = materialInsuranceAmount.InsuranceFixedAmount,
                    SupplementInsurancePaymentMethod = materialInsuranceAmount.SupplementInsurancePaymentMethod,
                    SupplementInsurancePercent = materialInsuranceAmount.SupplementInsurancePercent,
                    SupplementInsurancePaymentCeiling = materialInsuranceAmount.SupplementInsurancePaymentCeiling,
                    SupplementInsuranceFixedAmount = materialInsuranceAmount.SupplementInsuranceFixedAmount,
                });

            item.UnitPrice = calculatedResult.UnitPrice;
            // The calculator's patient share is stored as the line's UserShareAmount.
            item.UserShareAmount = calculatedResult.PatientShareAmount;
            item.InsuranceShareAmount = calculatedResult.InsuranceShareAmount;
            item.SupplementInsuranceShareAmount = calculatedResult.SupplementInsuranceShareAmount;
        }
    }
}
