/*
 * Reads sale invoices that are not flagged as pharmacy sales. It can return one invoice with its
 * people, payments and line items, a filtered and sorted list for the current center, or the line
 * items of one invoice. Rows are loaded through the EF Core context and mapped to response DTOs
 * with AutoMapper. List rows that have an accounting person are then filled in with name, phone
 * and document date from the external accounting service.
 */
using AutoMapper;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Responses.Factor;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Application.Helpers;
using VelraNo.Domain;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public partial class SaleFactorService : ISaleFactorService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    private readonly ICustomIdService _customIdService;
    private readonly IWarehouseService _warehouseService;
    private readonly IMaterialInsuranceAmountService _materialInsuranceService;
    private readonly IAlbenorAccountingService _albenorAccountingService;
    private readonly ICenterService _centerService;
    private readonly IDocumentService _documentService;
    private readonly IWareHouseAccountDocumentService _warHouseAccService;

    public SaleFactorService(ApplicationDbContext context,
                             IMapper mapper,
                             ICustomIdService customIdService,
                             IWarehouseService warehouseService,
                             IMaterialInsuranceAmountService materialInsuranceService,
                             IAlbenorAccountingService albenorAccountingService,
                             ICenterService centerService,
                             IDocumentService documentService,
                             IWareHouseAccountDocumentService warHouseAccService)
    {
        _context = context;
        _mapper = mapper;
        _customIdService = customIdService;
        _warehouseService = warehouseService;
        _materialInsuranceService = materialInsuranceService;
        _albenorAccountingService = albenorAccountingService;
        _centerService = centerService;
        _documentService = documentService;
        _warHouseAccService = warHouseAccService;
    }

    /// <summary>
    /// Loads the invoice read-only with all related data. AsSplitQuery runs the two collection
    /// includes, Payments and SaleFactorDetails, as separate SQL queries instead of one joined
    /// result.
    /// </summary>
    public async Task<SingleSaleFactorResponse> GetByIdAsync(int id)
    {
        var factor = await _context.SaleFactors
            .Include(x => x.Doctor).ThenInclude(x => x.User)
            .Include(x => x.Patient).ThenInclude(x => x.User)
            .Include(x => x.Secretary)
            .Include(x => x.Assistant)
            .Include(x => x.Payments).ThenInclude(x => x.Bank)
            .Include(x => x.SaleFactorDetails).ThenInclude(x => x.MaterialInsuranceAmount.Material)
            .AsNoTracking()
            .AsSplitQuery()
            .FirstOrDefaultAsync(x => !x.Pharmacy && x.Id == id);

        // A missing id and the id of a pharmacy invoice both end here with the same
        // BadRequestException.
        if (factor == null)
            throw new BadRequestException("اطلاعات مورد نظر یافت نشد");

        return _mapper.Map<SingleSaleFactorResponse>(factor);
    }

    public async Task<IEnumerable<SaleFactorResponse>> GetAsync(SearchFactorParams searchFactorParams)
    {
        Ensure.ArgumentNotNull(searchFactorParams, nameof(searchFactorParams));
        // The center id limits the list to the caller's center through FilterCenter.
        var center = _centerService.GetCenterId();

        var query = _context.SaleFactors
            .Include(x => x.Doctor).ThenInclude(x => x.User)
            .Include(x => x.Patient).ThenInclude(x => x.User)
            .Include(x => x.Secretary)
            .Include(x => x.Assistant)
            .Include(x => x.Insurance)
            .Include(x => x.SupplementInsurance)
            .FilterCenter(center)
            .Where(x => !x.Pharmacy)
            .OrderByDescending(x => x.CustomId)
            .AsQueryable();

        // Both bounds compare only the date part of SaleDate and are inclusive, so a sale late on
        // the UpTo day is still returned.
        if (searchFactorParams.From.HasValue)
            query = query.Where(x => x.SaleDate.Date >= searchFactorParams.From);

        if (searchFactorParams.UpTo.HasValue)
            query = query.Where(x => x.SaleDate.Date <= searchFactorParams.UpTo);

        if (searchFactorParams.MaterialId.HasValue)
            query = query.Where(x => x.SaleFactorDetails.Any(d => d.MaterialInsuranceAmount.MaterialId == searchFactorParams.MaterialId));

        // The threshold is inclusive: an invoice whose Balance equals DebtMoreThan is kept.
        if (searchFactorParams.DebtMoreThan.HasValue)
            query = query.Where(x => x.Balance >= searchFactorParams.DebtMoreThan);

        // A custom order is applied only when both OrderBy and OrderType are set; otherwise the
        // descending CustomId order set above stays. A matched case uses LINQ OrderBy, which
        // replaces that earlier ordering rather than adding to it, and any other combination
        // leaves the query unchanged.
        if (searchFactorParams.OrderBy.HasValue && searchFactorParams.OrderType.HasValue)
        {
            query = (searchFactorParams.OrderBy, searchFactorParams.OrderType) switch
            {
                (Order_By.AccountDocument, Order_Type.Ascending) => query.OrderBy(@_ => @_.AccountDocumentId),
                (Order_By.AccountDocument, Order_Type.Descending) => query.OrderByDescending(@_ => @_.AccountDocumentId),
                (Order_By.CreateDate, Order_Type.Ascending) => query.OrderBy(@_ => @_.CreateDate),
                (Order_By.CreateDate, Order_Type.Descending) => query.OrderByDescending(@_ => @_.CreateDate),
                _ => query
            };
        }

        // The query runs here, and mapping works on the loaded entities.
        var result = _mapper.Map<List<SaleFactorResponse>>(await query.ToListAsync());

        // Each row with an accounting person costs one remote call, plus a second when it also has
        // an account document. The calls run one after another.
        foreach (var item in result.Where(x => x.AccountingPersonId.HasValue))
        {
            // Any failure is swallowed and the row is returned as mapped. Fields are set in order,
            // so if the document call fails, the name and phone of that row are not filled in
            // either.
            try
            {
                var accPerson = await _albenorAccountingService.GetAccountingPersonByIdAsync(
                    new AccountingGetAccountingPersonById.Request { Id = item.AccountingPersonId.Value });

                if (item.AccountDocumentId.HasValue)
                {
                    var document = await _albenorAccountingService.GetAccountDocumentByIdAsync(
                        new AccountingGetAccountDocumentByIdModel.Request { AccountDocumentId = item.AccountDocumentId.Value });
                    item.AccountDocumentCreateDate = document.RegisterDate;
                }

                // Falls back to first and last name joined by a space when Name is null or empty.
                item.PersonFullName = string.IsNullOrEmpty(accPerson.Name)
                    ? accPerson.FirstName + " " + accPerson.LastName
                    : accPerson.Name;
                // The first phone number is used, or null when the person has none.
                item.AccountingPersonPhoneNumber = accPerson.PhoneNumbers.FirstOrDefault()?.PhoneNumber;
            }
            catch
            {
            }
        }

        return result;
    }

    /// <summary>
    /// Unlike the other queries, this one applies no pharmacy or center filter and is not marked
    /// AsNoTracking. An unknown factorId gives an empty list, not an exception.
    /// </summary>
    public async Task<IEnumerable<SaleFactorDetailResponse>> GetDetailAsync(int factorId)
    {
        var details = _context.SaleFactorDetails
            .Where(x => x.FactorId == factorId)
            .Include(x => x.MaterialInsuranceAmount.Material)
            .AsQueryable();

        return _mapper.Map<IEnumerable<SaleFactorDetailResponse>>(await details.ToListAsync());
    }
}
