/*
 * Creates, edits, prices, lists, exports and deletes the tariffs of the current center, each
 * tariff holding one line per service detail. A line's price is either typed in directly or built
 * from four K prices (technical, professional, anesthesiologist, dental), each multiplied by the
 * service detail's matching coefficient, rounded with ToRoundMoney, and then summed. The same
 * validation and pricing steps are repeated in the add, update and price-preview paths, so a
 * change to the pricing rule has to be made in each of them. Writes are saved to the database
 * before the matching log entry is added, so a failing log call leaves the change saved. Service
 * lines are removed by soft delete when a deleted insurance contract still references them, and by
 * hard delete otherwise.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CenterTariff;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.DTOs.Responses.CenterTariff;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Application.Models;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;
using CenterTariffServiceEntity = VelraNo.Domain.Entities.CenterService.CenterTariffService;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Services are taken through the primary constructor; the database context is shared by every
/// method, so the entities tracked by one call stay in the same context for later calls on this
/// instance.
/// </summary>
public class CenterTariffService(
    ApplicationDbContext context,
    IMapper mapper,
    IUserService userService,
    ICenterService centerService,
    IDocumentService documentService,
    IAlbenorLogService albenorLogService) : ICenterTariffService, IScopedDependency
{
    /// <summary>
    /// Builds a new tariff for the current center from the request, prices each service line,
    /// inserts everything with one SaveChangesAsync call and returns the saved entity.
    /// </summary>
    public async Task<CenterTariff> AddTariffAsync(AddCenterTriffDto addCenterTriffDto)
    {
        // The end-date check applies only to Main tariffs; other types may be created with an end
        // date that has already passed.
        if (addCenterTriffDto.CenterTariffType == CenterTariffType.Main)
        {
            if (addCenterTriffDto.EndDate < DateTime.Now.Date)
                throw new BadRequestException("تاریخ پایان تعرفه قبل از تاریخ جاری می باشد");
        }

        // EndDate is stored through ToMiladiStartOfDay, so the comparisons made later in
        // GetCenterTariffsAsync see a start-of-day value.
        var dto = new CenterTariff
        {
            CenterTariffType = addCenterTriffDto.CenterTariffType,
            Title = addCenterTriffDto.Title,
            Description = addCenterTriffDto.Description,
            EndDate = addCenterTriffDto.EndDate.ToMiladiStartOfDay(),
            IsActive = true
        };
        // Ties the tariff to the center returned by centerService; GetQuery and the delete methods
        // later only match tariffs whose OfficeId and ClinicId equal this center.
        dto.SetCenter(centerService.GetCenterId());
        // One entry is kept per repeated ServiceDetailId. For example, services with ids 5, 7 and
        // 5 give a single group with key 5, and the error lists "5".
        var duplicates = addCenterTriffDto.Services
            .GroupBy(x => x.ServiceDetailId)
            .Where(g => g.Count() > 1)
            .Select(g => g.First())
            .ToList();

        if (duplicates.Count > 0)
        {
            // This is a plain Exception rather than the BadRequestException that the other checks
            // throw, so callers that tell the two apart treat a duplicate differently from the
            // other input errors.
            throw new Exception("خدمت " + string.Join(",", duplicates.Select(x => x.ServiceDetailId))
                                    + " تنها یکبار می تواند درایجاد تعرفه وارد شود");
        }

        // Each line causes its own ServiceDetails query, and the first invalid line aborts the
        // whole call before anything is added to the context.
        foreach (var itemDto in addCenterTriffDto.Services)
        {
            var service =
                await context.ServiceDetails.FirstOrDefaultAsync(x => x.Id == itemDto.ServiceDetailId);

            if (service == null)
            {
                throw new BadRequestException($"اطلاعات خدمت با کد {itemDto.ServiceDetailId} یافت نشد");
            }

            // Lines are priced by hand when the whole tariff is NonK or when the service detail is
            // flagged IsIntrinsicMiscellaneous; in that case a missing Price throws, and the K
            // fields are left at their defaults.
            if ((addCenterTriffDto.CenterTariffType == CenterTariffType.NonK) ||
                (service.IsIntrinsicMiscellaneous == true))
            {
                dto.Services.Add(new CenterTariffServiceEntity
                {
                    ServiceDetailId = itemDto.ServiceDetailId,
                    Price = itemDto.Price ?? throw new BadRequestException("قیمت خدمت تعرفه وارد نشده است"),
                });
            }
            else
            {
                // The coefficients are nullable. A null coefficient is allowed only when the
                // matching K price is zero, because the checks below reject any other combination.
                var tkc = service.TechnicalKCoefficient;
                var pkc = service.ProfessionalKCoefficient;
                var akc = service.AnesthesiologistKCoefficient;
                var dkc = service.DentalKCoefficient;


                // A service detail whose TotalKCoefficient is zero cannot be K-priced at all,
                // whatever K prices are supplied.
                if (service.TotalKCoefficient == 0)
                {
                    throw new BadRequestException($"ضرایب k برای خدمت {service.Title} ثبت نشده است ");
                }

                if (itemDto.TechnicalKPrice != 0 && tkc is null)
                {
                    throw new BadRequestException($"ضریب k فنی برای خدمت {service.Title} مشخص نشده است");
                }

                if (itemDto.AnesthesiologistKPrice != 0 && akc is null)
                {
                    throw new BadRequestException($"ضریب k بیهوشی برای خدمت {service.Title} مشخص نشده است");
                }

                if (itemDto.ProfessionalKPrice != 0 && pkc is null)
                {
                    throw new BadRequestException($"ضریب k حرفه ای برای خدمت {service.Title} مشخص نشده است");
                }

                if (itemDto.DentalKPrice != 0 && dkc is null)
                {
                    throw new BadRequestException($"ضریب k دندانپزشکی برای خدمت {service.Title} مشخص نشده است");
                }

                // Worked example: a TechnicalKPrice of 1000 with a coefficient of 2.5 gives 2500,
                // and a ProfessionalKPrice of 1000 with a coefficient of 1.5 gives 1500, both
                // before ToRoundMoney. Parts with a null coefficient and a zero K price give 0.
                // The Price is the sum of the parts after each one has been rounded.
                var techniqueKPrice =
                    (itemDto.TechnicalKPrice * ((decimal?)tkc ?? 0)).ToRoundMoney();
                var professionalKPrice =
                    (itemDto.ProfessionalKPrice * ((decimal?)pkc ?? 0)).ToRoundMoney();

                var anesthesiologistKPrice =
                    (itemDto.AnesthesiologistKPrice * ((decimal?)akc ?? 0)).ToRoundMoney();

                var dentalKPrice =
                    (itemDto.DentalKPrice * ((decimal?)dkc ?? 0)).ToRoundMoney();


                // The line stores the entered K prices and the computed costs side by side, so
                // both the inputs and the resulting amounts can be read back later.
                dto.Services.Add(new CenterTariffServiceEntity
                {
                    ServiceDetailId = itemDto.ServiceDetailId,
                    Price = techniqueKPrice + professionalKPrice + anesthesiologistKPrice + dentalKPrice,
                    TechnicalKCost = techniqueKPrice,
                    ProfessionalKCost = professionalKPrice,
                    AnesthesiologistKCost = anesthesiologistKPrice,
                    DentalKCost = dentalKPrice,
                    TechnicalKPrice = itemDto.TechnicalKPrice, ProfessionalKPrice = itemDto.ProfessionalKPrice, AnesthesiologistKPrice = itemDto.AnesthesiologistKPrice, DentalKPrice = itemDto.DentalKPrice
                });
            }
        }

        // Id is read for the log only after SaveChangesAsync, when the key generated on insert has
        // been set on the entity.
        await context.CenterTariffs.AddAsync(dto);
        await context.SaveChangesAsync();
        await albenorLogService.AddLogsAsync(new AddLogDto()
        {
            LogType = PrilalorLogType.CreateCenterTariff,
            Description = addCenterTriffDto.Title,
            CenterTariffId = dto.Id
        });
        return dto;
    }

    /// <summary>
    /// Rewrites the header of an existing tariff, reprices the lines sent with an Id, and appends
    /// the lines sent without one. Lines the request leaves out are not touched.
    /// </summary>
    public async Task UpdateCenterTariffAsync(UpdateCenterTraiffDto updateCenterTraiffDto)
    {
        if (updateCenterTraiffDto.CenterTariffType == CenterTariffType.Main)
        {
            // Unlike the add path, a null EndDate is accepted here and means that the stored date
            // is kept.
            if (updateCenterTraiffDto.EndDate != null && updateCenterTraiffDto.EndDate < DateTime.Now.Date)
                throw new BadRequestException("تاریخ پایان تعرفه قبل از تاریخ جاری می باشد");
        }

        // Services are loaded together with the tariff because existing lines are edited in place
        // through the tracked collection.
        var dto = await context.CenterTariffs.Include(x => x.Services)
            .FirstOrDefaultAsync(x => x.Id == updateCenterTraiffDto.Id);

        if (dto == null)
            throw new BadRequestException("دیتا جهت ویرایش وجود ندارد");

        dto.CenterTariffType = updateCenterTraiffDto.CenterTariffType;
        dto.Title = updateCenterTraiffDto.Title;
        dto.Description = updateCenterTraiffDto.Description;
        // A null incoming date keeps the stored EndDate unchanged; otherwise it is normalized in
        // the same way as in the add path.
        dto.EndDate = updateCenterTraiffDto.EndDate != null
            ? updateCenterTraiffDto.EndDate.ToMiladiStartOfDay()
            : dto.EndDate;

        dto.IsActive = updateCenterTraiffDto.IsActive;
        // Duplicates are checked across existing and new lines together, so a new line cannot
        // repeat the service of a line sent with an Id.
        var duplicates = updateCenterTraiffDto.Services
            .GroupBy(x => x.ServiceDetailId)
            .Where(g => g.Count() > 1)
            .Select(g => g.First())
            .ToList();

        if (duplicates.Count > 0)
        {
            throw new Exception("خدمت " + string.Join(",", duplicates.Select(x => x.ServiceDetailId))
                                    + " تنها یکبار می تواند درایجاد تعرفه وارد شود");
        }

        foreach (var itemDto in updateCenterTraiffDto.Services)
        {
            var service =
                await context.ServiceDetails.FirstOrDefaultAsync(x => x.Id == itemDto.ServiceDetailId);

            if (service == null)
            {
                throw new BadRequestException($"اطلاعات خدمت با کد {itemDto.ServiceDetailId} یافت نشد");
            }
            // A positive Id marks a line that already exists in this tariff; zero or a negative
            // value falls through to the append branch below.
            if (itemDto.Id > 0)
            {
                // First throws if the Id does not belong to this tariff's loaded services, which
                // stops an update from reaching a line of another tariff.
                var currentService = dto.Services.First(x => x.Id == itemDto.Id);

                if ((updateCenterTraiffDto.CenterTariffType == CenterTariffType.NonK) ||
                    (service.IsIntrinsicMiscellaneous == true))
                {
                    // Switching a line to a manual price clears the four K costs, but the stored K
                    // price inputs keep their old values.
                    currentService.Price = itemDto.Price ??
                                           throw new BadRequestException("قیمت خدمت تعرفه وارد نشده است");
                    currentService.ServiceDetailId = itemDto.ServiceDetailId;
                    currentService.TechnicalKCost = 0;
                    currentService.ProfessionalKCost = 0;
                    currentService.AnesthesiologistKCost = 0;
                    currentService.DentalKCost = 0;
                }
                else
                {
                    var tkc = service.TechnicalKCoefficient;
                    var pkc = service.ProfessionalKCoefficient;
                    var akc = service.AnesthesiologistKCoefficient;
                    var dkc = service.DentalKCoefficient;


                    // The same K validation rules as in AddTariffAsync apply, checked against the
                    // service detail sent with the line, which may differ from the one the line
                    // had before.
                    if (service.TotalKCoefficient == 0)
                    {
                        throw new BadRequestException($"ضرایب k برای خدمت {service.Title} ثبت نشده است ");
                    }

                    if (itemDto.TechnicalKPrice != 0 && tkc is null)
                    {
                        throw new BadRequestException($"ضریب k فنی برای خدمت {service.Title} مشخص نشده است");
                    }

                    if (itemDto.AnesthesiologistKPrice != 0 && akc is null)
                    {
                        throw new BadRequestException($"ضریب k بیهوشی برای خدمت {service.Title} مشخص نشده است");
                    }

                    if (itemDto.ProfessionalKPrice != 0 && pkc is null)
                    {
                        throw new BadRequestException($"ضریب k حرفه ای برای خدمت {service.Title} مشخص نشده است");
                    }

                    if (itemDto.DentalKPrice != 0 && dkc is null)
                    {
                        throw new BadRequestException($"ضریب k دندانپزشکی برای خدمت {service.Title} مشخص نشده است");
                    }

                    var techniqueKPrice =
                        (itemDto.TechnicalKPrice * ((decimal?)tkc ?? 0)).ToRoundMoney();

                    var professionalKPrice =
                        (itemDto.ProfessionalKPrice * ((decimal?)pkc ?? 0)).ToRoundMoney();

                    var anesthesiologistKPrice =
                        (itemDto.AnesthesiologistKPrice * ((decimal?)akc ?? 0)).ToRoundMoney();

                    var dentalKPrice =
                        (itemDto.DentalKPrice * ((decimal?)dkc ?? 0)).ToRoundMoney();

                    // The costs, the K inputs, the service detail and the Price are all
                    // overwritten, so the line ends up matching a freshly priced line.
                    currentService.TechnicalKCost = techniqueKPrice;
                    currentService.ProfessionalKCost = professionalKPrice;
                    currentService.AnesthesiologistKCost = anesthesiologistKPrice;
                    currentService.DentalKCost = dentalKPrice;
                    (currentService.TechnicalKPrice, currentService.ProfessionalKPrice, currentService.AnesthesiologistKPrice, currentService.DentalKPrice) = (itemDto.TechnicalKPrice, itemDto.ProfessionalKPrice, itemDto.AnesthesiologistKPrice, itemDto.DentalKPrice);
                    currentService.ServiceDetailId = itemDto.ServiceDetailId;
                    currentService.Price = techniqueKPrice + professionalKPrice + anesthesiologistKPrice +
                                           dentalKPrice;
                }


                // Skips the append branch so that an existing line is never also added as a new
                // one.
                continue;
            }

            // New lines follow the same pricing rules as in AddTariffAsync.
            if ((updateCenterTraiffDto.CenterTariffType == CenterTariffType.NonK) ||
                (service.IsIntrinsicMiscellaneous == true))
            {
                dto.Services.Add(new CenterTariffServiceEntity
                {
                    ServiceDetailId = itemDto.ServiceDetailId,
                    Price = itemDto.Price ?? throw new BadRequestException("قیمت خدمت تعرفه وارد نشده است"),
                });
            }
            else
            {
                var tkc = service.TechnicalKCoefficient;
                var pkc = service.ProfessionalKCoefficient;
                var akc = service.AnesthesiologistKCoefficient;
                var dkc = service.DentalKCoefficient;


                if (service.TotalKCoefficient == 0)
                {
                    throw new BadRequestException($"ضرایب k برای خدمت {service.Title} ثبت نشده است ");
                }

                if (itemDto.TechnicalKPrice != 0 && tkc is null)
                {
                    throw new BadRequestException($"ضریب k فنی برای خدمت {service.Title} مشخص نشده است");
                }

                if (itemDto.AnesthesiologistKPrice != 0 && akc is null)
                {
                    throw new BadRequestException($"ضریب k بیهوشی برای خدمت {service.Title} مشخص نشده است");
                }

                if (itemDto.ProfessionalKPrice != 0 && pkc is null)
                {
                    throw new BadRequestException($"ضریب k حرفه ای برای خدمت {service.Title} مشخص نشده است");
                }

                if (itemDto.DentalKPrice != 0 && dkc is null)
                {
                    throw new BadRequestException($"ضریب k دندانپزشکی برای خدمت {service.Title} مشخص نشده است");
                }

                var techniqueKPrice =
                    (itemDto.TechnicalKPrice * ((decimal?)tkc ?? 0)).ToRoundMoney();

                var professionalKPrice =
                    (itemDto.ProfessionalKPrice * ((decimal?)pkc ?? 0)).ToRoundMoney();

                var anesthesiologistKPrice =
                    (itemDto.AnesthesiologistKPrice * ((decimal?)akc ?? 0)).ToRoundMoney();

                var dentalKPrice =
                    (itemDto.DentalKPrice * ((decimal?)dkc ?? 0)).ToRoundMoney();


                dto.Services.Add(new CenterTariffServiceEntity
                {
                    ServiceDetailId = itemDto.ServiceDetailId,
                    Price = techniqueKPrice + professionalKPrice + anesthesiologistKPrice + dentalKPrice,
                    TechnicalKCost = techniqueKPrice,
                    ProfessionalKCost = professionalKPrice,
                    AnesthesiologistKCost = anesthesiologistKPrice,
                    DentalKCost = dentalKPrice,
                    TechnicalKPrice = itemDto.TechnicalKPrice, ProfessionalKPrice = itemDto.ProfessionalKPrice, AnesthesiologistKPrice = itemDto.AnesthesiologistKPrice, DentalKPrice = itemDto.DentalKPrice
                });
            }
        }

        // Header changes, in-place edits and appended lines are written together in one
        // SaveChangesAsync call.
        await context.SaveChangesAsync();

        await albenorLogService.AddLogsAsync(new AddLogDto()
        {
            LogType = PrilalorLogType.UpdateCenterTariff,
            Description = updateCenterTraiffDto.Title,
            CenterTariffId = updateCenterTraiffDto.Id
        });
    }

    /// <summary>
    /// Previews prices for a batch of service lines without saving anything.
    /// </summary>
    public async Task<IEnumerable<CalulateTraiffServicePriceResponse>> CalculateServicePriceAsync(
        CalculateCenterServicePriceRequestDto calculateCenterServicePriceRequestDto)
    {
        var response = await CalculatePriceAsync(calculateCenterServicePriceRequestDto);
        return response;
    }

    /// <summary>
    /// Reads one tariff without tracking and throws when it does not exist; only the tariff header
    /// is loaded, because Services is not included.
    /// </summary>
    public async Task<CenterTariffResponse> GetCenterTariffByIdAsync(int id, int? serviceGroupId = null)
    {
        var model = await context.CenterTariffs.AsNoTracking().FirstOrDefaultAsync(x => x.Id == id);

        if (model == null)
        {
            throw new BadRequestException("اطلاعات تعرفه یافت نشد");
        }

        var mapResult = mapper.Map<CenterTariffResponse>(model);
        return mapResult;
    }

    /// <summary>
    /// Lists the tariffs of the given office and clinic, with two optional filters that can be
    /// combined.
    /// </summary>
    public async Task<IEnumerable<CenterTariffListResponse>> GetCenterTariffsAsync(BaseCenterDto baseCenterDto)
    {
        var model = context.CenterTariffs.AsNoTracking().Where(x => x.OfficeId == baseCenterDto.OfficeId
                                                                    && x.ClinicId == baseCenterDto.ClinicId);

        // With IsActive true a tariff must be active, not deleted and not yet past its end; false
        // selects the exact complement. Because EndDate is stored as the start of a day, a tariff
        // that ends today, checked at 10:00, is already counted as inactive.
        if (baseCenterDto.IsActive != null)
        {
            if (baseCenterDto.IsActive.Value)
            {
                model = model.Where(x => x.IsActive == true
                                         && x.EndDate >= DateTime.Now && x.IsDelete == false);
            }
            else
            {
                model = model.Where(x => x.IsActive == false || x.EndDate < DateTime.Now || x.IsDelete == true);
            }
        }

        // True keeps tariffs that end after now and false keeps those that end before now; a
        // tariff whose EndDate equals the current instant exactly matches neither.
        if (baseCenterDto.HasTimeValidation != null)
        {
            model = baseCenterDto.HasTimeValidation == true
                ? model.Where(x => x.EndDate > DateTime.Now)
                : model.Where(x => x.EndDate < DateTime.Now);
        }

        // The query is built lazily and runs only here, with every filter added above.
        var data = await model.ToListAsync();

        return mapper.Map<IEnumerable<CenterTariffListResponse>>(data);
    }

    /// <summary>
    /// Hard-deletes a tariff and its service lines, but refuses when any insurance contract refers
    /// to it.
    /// </summary>
    public async Task DeleteCenterTariffAsync(int id)
    {
        // AsSplitQuery loads the three collections with separate queries instead of one wide join.
        var data = await context.CenterTariffs
            .Include(x => x.Services)
            .Include(x => x.DiffInsuranceContracts)
            .Include(x => x.MainInsuranceContracts)
            .AsSplitQuery()
            .FirstOrDefaultAsync(x => x.Id == id);

        if (data == null)
        {
            throw new BadRequestException("اطلاعات تعرفه یافت نشد");
        }

        // A tariff used by either the diff or the main contracts of any insurance contract cannot
        // be deleted.
        if (data.DiffInsuranceContracts?.Any() == true || data.MainInsuranceContracts?.Any() == true)
            throw new BadRequestException("اطلاعات این تعرفه در برنامه استفاده شده و قابل حذف نمی باشد");

        // The service lines are removed explicitly together with the tariff, and a single
        // SaveChangesAsync call applies both deletions.
        context.CenterTariffServices.RemoveRange(data.Services);
        context.CenterTariffs.Remove(data);
        await context.SaveChangesAsync();
        // The log reads Title and Id from the already removed entity, which is still held in
        // memory.
        await albenorLogService.AddLogsAsync(new AddLogDto()
        {
            LogType = PrilalorLogType.DeleteCenterTariff,
            Description = data.Title,
            CenterTariffId = data.Id
        });
    }

    /// <summary>
    /// Prices each item in order, one at a time, and the first failing item aborts the whole batch.
    /// </summary>
    private async Task<List<CalulateTraiffServicePriceResponse>> CalculatePriceAsync(
        CalculateCenterServicePriceRequestDto calculateDto)
    {
        var lst = new List<CalulateTraiffServicePriceResponse>();
        foreach (var item in calculateDto.Items)
        {
            var response = await CalculatePriceAsync(item);
            lst.Add(response);
        }

        return lst;
    }

    /// <summary>
    /// Prices one line: it reads only the coefficients and the title, then returns either the given
    /// price or the K-based breakdown.
    /// </summary>
    private async Task<CalulateTraiffServicePriceResponse> CalculatePriceAsync(
        CalculateCenterServicePriceRequestItemDto calculateDto)
    {
        var service = await context.ServiceDetails.Where(x => x.Id == calculateDto.ServiceDetailId)
            .Select(x => new
            {
                x.TechnicalKCoefficient,
                x.AnesthesiologistKCoefficient,
                x.ProfessionalKCoefficient,
                x.DentalKCoefficient,
                x.TotalKCoefficient,
                x.Title
            }).FirstOrDefaultAsync();


        if (service == null)
        {
            throw new BadRequestException($"اطلاعات خدمت با کد {calculateDto.ServiceDetailId} یافت نشد");
        }

        // Here the manual-price choice comes from the request flag, not from the tariff type or
        // IsIntrinsicMiscellaneous. Price!.Value throws InvalidOperationException when the price
        // is missing.
        if (calculateDto.NonKService)
        {
            var response = new CalulateTraiffServicePriceResponse()
            {
                ServiceName = service.Title,
                ServiceDetailId = calculateDto.ServiceDetailId,
                Price = calculateDto.Price!.Value,
                NonKService = calculateDto.NonKService,
            };
            return response;
        }

        // The same K validation and arithmetic as in the write paths, so a preview matches what
        // AddTariffAsync would store for the same inputs.
        if (service.TotalKCoefficient == 0)
        {
            throw new BadRequestException($"ضرایب k برای خدمت {service.Title} ثبت نشده است ");
        }

        if (calculateDto.TechnicalKPrice != 0 && service.TechnicalKCoefficient is null)
        {
            throw new BadRequestException($"ضریب k فنی برای خدمت {service.Title} مشخص نشده است");
        }

        if (calculateDto.AnesthesiologistKPrice != 0 && service.AnesthesiologistKCoefficient is null)
        {
            throw new BadRequestException($"ضریب k بیهوشی برای خدمت {service.Title} مشخص نشده است");
        }

        if (calculateDto.ProfessionalKPrice != 0 && service.ProfessionalKCoefficient is null)
        {
            throw new BadRequestException($"ضریب k حرفه ای برای خدمت {service.Title} مشخص نشده است");
        }

        if (calculateDto.DentalKPrice != 0 && service.DentalKCoefficient is null)
        {
            throw new BadRequestException($"ضریب k دندانپزشکی برای خدمت {service.Title} مشخص نشده است");
        }

        var techniqueKPrice =
            (calculateDto.TechnicalKPrice * ((decimal?)service.TechnicalKCoefficient ?? 0)).ToRoundMoney();

        var professionalKPrice =
            (calculateDto.ProfessionalKPrice * ((decimal?)service.ProfessionalKCoefficient ?? 0)).ToRoundMoney();

        var anesthesiologistKPrice =
            (calculateDto.AnesthesiologistKPrice * ((decimal?)service.AnesthesiologistKCoefficient ?? 0))
            .ToRoundMoney();

        var dentalKPrice =
            (calculateDto.DentalKPrice * ((decimal?)service.DentalKCoefficient ?? 0)).ToRoundMoney();
        var price = techniqueKPrice + professionalKPrice + anesthesiologistKPrice + dentalKPrice;

        return new CalulateTraiffServicePriceResponse()
        {
            ServiceName = service.Title,
            ServiceDetailId = calculateDto.ServiceDetailId,
            Price = price,
            TechnicalKCost = techniqueKPrice,
            ProfessionalKCost = professionalKPrice,
            AnesthesiologistKCost = anesthesiologistKPrice,
            DentalKCost = dentalKPrice
        };
    }

    /// <summary>
    /// Builds a new default Main tariff and replaces the existing default one, but only when that
    /// one is active. Otherwise nothing is saved and the method returns null.
    /// </summary>
    public async Task<CenterTariff?> UpdateDefaultTariffAsync(AddDefaultTariffDto addCenterTariffDto)
    {
        // SetCenter is not called here, and the default tariff is the one later looked up with
        // both ClinicId and OfficeId null.
        var dto = new CenterTariff
        {
            CenterTariffType = CenterTariffType.Main,
            Title = "پایه",
            Description = addCenterTariffDto.Description,
            EndDate = addCenterTariffDto.EndDate.ToMiladiStartOfDay(),
            IsActive = addCenterTariffDto.IsActive
        };
        var duplicates = addCenterTariffDto.Services
            .GroupBy(x => x.ServiceDetailId)
            .Where(g => g.Count() > 1)
            .Select(g => g.First())
            .ToList();

        if (duplicates.Count > 0)
        {
            throw new Exception("خدمت " + string.Join(",", duplicates.Select(x => x.ServiceDetailId))
                                    + " تنها یکبار می تواند درایجاد تعرفه وارد شود");
        }

        foreach (var itemDto in addCenterTariffDto.Services)
        {
            var service =
                await context.ServiceDetails.FirstOrDefaultAsync(x => x.Id == itemDto.ServiceDetailId);

            if (service == null)
            {
                throw new BadRequestException($"اطلاعات خدمت با کد {itemDto.ServiceDetailId} یافت نشد");
            }

            // There is no K validation in this path: a null coefficient adds 0 whatever K price
            // was entered, and no line gets a manual price.
            var technicalKPrice = (itemDto.TechnicalKPrice * ((decimal?)service.TechnicalKCoefficient ?? 0))
                .ToRoundMoney();
            var professionalKPrice = (itemDto.ProfessionalKPrice * ((decimal?)service.ProfessionalKCoefficient ?? 0))
                .ToRoundMoney();

            var anesthesiologistKPrice =
                (itemDto.AnesthesiologistKPrice * ((decimal?)service.AnesthesiologistKCoefficient ?? 0))
                .ToRoundMoney();

            var dentalKPrice =
                (itemDto.DentalKPrice * ((decimal?)service.DentalKCoefficient ?? 0)).ToRoundMoney();


            var entity = new CenterTariffServiceEntity
            {
                ServiceDetailId = itemDto.ServiceDetailId,
                Price = technicalKPrice + professionalKPrice +
                        anesthesiologistKPrice +
                        dentalKPrice,
                TechnicalKCost = technicalKPrice,
                ProfessionalKCost = professionalKPrice,
                AnesthesiologistKCost = anesthesiologistKPrice,
                DentalKCost = dentalKPrice,
                TechnicalKPrice = itemDto.TechnicalKPrice, ProfessionalKPrice = itemDto.ProfessionalKPrice, AnesthesiologistKPrice = itemDto.AnesthesiologistKPrice, DentalKPrice = itemDto.DentalKPrice
            };

            dto.Services.Add(entity);
        }

        // The default tariff is the first row that has no clinic and no office.
        var oldTariff = context.CenterTariffs.Include(x => x.Services)
            .FirstOrDefault(x => x.ClinicId == null && x.OfficeId == null);

        // A missing or inactive default tariff makes the method return null without writing
        // anything, so the new tariff built above is discarded.
        if (oldTariff is { IsActive: true })
        {
            // The transaction keeps the deletions and the insert together: the deletions run
            // immediately inside it, and the insert runs at SaveChangesAsync.
            await using var transaction = await context.Database.BeginTransactionAsync();
            var entity = context.CenterTariffs.Add(dto);
            // The old lines are deleted before the old tariff so that no service rows still
            // reference it when the tariff row is deleted.
            await context.CenterTariffServices.Where(x => x.CenterTariffId == oldTariff.Id)
                .ExecuteDeleteAsync();
            await context.CenterTariffs.Where(x => x.Id == oldTariff.Id).ExecuteDeleteAsync();
            await context.SaveChangesAsync();
            await transaction.CommitAsync();
            await albenorLogService.AddLogsAsync(new AddLogDto()
            {
                LogType = PrilalorLogType.CenterTariffDefaultUpdate,
                Description = dto.Title,
                CenterTariffId = entity.Entity.Id
            });
            return entity.Entity;
        }

        return null;
    }


    /// <summary>
    /// Returns the default tariff with its lines, each line carrying its service detail and that
    /// detail's custom ids. Only super admins may call it.
    /// </summary>
    public async Task<CenterTariffResponse?> GetDefaultTariffAsync()
    {
        // The check runs before any data is read.
        await userService.ValidateUserIsSuperAdmin();
        // The filtered Include sorts the loaded lines by ServiceDetailId, so the response lists
        // them in that order.
        var model = await context.CenterTariffs.AsNoTracking()
            .Include(x => x.Services.OrderBy(s => s.ServiceDetailId))
            .ThenInclude(x => x.ServiceDetail)
            .ThenInclude(x => x.ServiceDetailCustomIds)
            .FirstOrDefaultAsync(x => x.ClinicId == null && x.OfficeId == null);

        if (model == null)
        {
            return null;
        }

        // Setting Id to zero on the untracked copy only changes the response, which carries 0
        // instead of the real key; nothing is saved.
        model.Id = 0;
        var mapResult = mapper.Map<CenterTariffResponse>(model);
        return mapResult;
    }


    /// <summary>
    /// Flips IsActive on any tariff found by key, with no center check and no log entry.
    /// </summary>
    public async Task ToggleActiveAsync(int id)
    {
        // FindAsync returns an instance the context already tracks when there is one, and only
        // otherwise queries the database.
        var data = await context.CenterTariffs.FindAsync(id);
        if (data == null)
        {
            throw new BadRequestException("دیتا موجود نیست");
        }

        data.IsActive = !data.IsActive;
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Exports the lines of one tariff to an Excel stream by projecting them to responses and
    /// mapping those to the export row type.
    /// </summary>
    public async Task<MemoryStream> GetCenterTariffByIdExportToExcelAsync(int id)
    {
        var services = await context.CenterTariffServices.AsNoTracking().Where(r => r.CenterTariffId == id)
            .ProjectTo<CenterTariffServiceResponse>(mapper.ConfigurationProvider).ToListAsync();

        // A tariff with no service lines is reported as not found, even when the tariff row itself
        // exists.
        if (!services.Any())
        {
            throw new BadRequestException("اطلاعات تعرفه یافت نشد");
        }

        var data = mapper.Map<List<CenterTariffServiceResponseExportToExcel>>(services);

        return documentService.ExportReportToExcel(new ExportToExcelModel<CenterTariffServiceResponseExportToExcel>()
        {
            Items = data,
            SheetName = "Sheet1",
            Title = "",
        });
    }


    /// <summary>
    /// Pages the filtered lines by projecting them to CenterTariffServiceResponse through the
    /// mapper configuration.
    /// </summary>
    public async Task<PagedList<CenterTariffServiceResponse>> GetCenterTariffServicesAsync(
        GetCenterTariffServicesRequest request)
    {
        var model = await GetQuery(request).ToPagedList<CenterTariffServiceEntity, CenterTariffServiceResponse>(mapper.ConfigurationProvider, request.PageNumber,
            request.PageSize);
        return model;
    }

    /// <summary>
    /// Loads every filtered line as an entity, with the includes from GetQuery, and maps the list
    /// in memory.
    /// </summary>
    public async Task<List<CenterTariffServiceResponse>> GetCenterTariffServicesWithoutPaginationAsync(
        GetCenterTariffServicesRequest request)
    {
        var model = await GetQuery(request).ToListAsync();

        var mapResult = mapper.Map<List<CenterTariffServiceEntity>, List<CenterTariffServiceResponse>>(model);
        return mapResult;
    }

    /// <summary>
    /// Builds the shared line query for one tariff, limited to the current center so that lines of
    /// another center's tariff never match.
    /// </summary>
    private IQueryable<CenterTariffServiceEntity> GetQuery(GetCenterTariffServicesRequest request)
    {
        var centerInfo = centerService.GetCenterId();
        // ServiceDetail is included twice so that both of its branches, the custom ids and the
        // group, are loaded.
        var model = context.CenterTariffServices.AsNoTracking()
            .Include(x => x.ServiceDetail)
            .ThenInclude(x => x.ServiceDetailCustomIds)
            .Include(x => x.ServiceDetail)
            .ThenInclude(x => x.ServiceDetailGroup)
            .Where(x => x.CenterTariffId == request.CenterTriffId
                        && x.CenterTariff.OfficeId == centerInfo.OfficeId
                        && x.CenterTariff.ClinicId == centerInfo.ClinicId);


        // Optional filters: the group id is matched exactly, and the title filter is a substring
        // match that is skipped when the title is blank.
        if (request.ServiceDetailGroupId is not null)
        {
            model = model.Where(x => x.ServiceDetail.GroupId == request.ServiceDetailGroupId);
        }

        if (!string.IsNullOrWhiteSpace(request.ServiceTitle))
        {
            model = model.Where(x => x.ServiceDetail.Title.Contains(request.ServiceTitle));
        }

        return model;
    }


    /// <summary>
    /// Throws, listing the contract titles, when any insurance contract of the current center that
    /// uses this tariff as its main tariff, is active and is not deleted contains the service
    /// detail.
    /// </summary>
    private async Task ValidateUsageInInsuranceContractAsync(int centerTariffId, int serviceDetailId)
    {
        var centerInfo = centerService.GetCenterId();
        var usages = await context.InsuranceContracts
            .AsNoTracking()
            .Include(x => x.Services)
            .FilterCenter(centerInfo)
            .Where(x => x.MainCenterTariffId == centerTariffId &&
                        x.Services.Any(s => s.ServiceDetailId == serviceDetailId && x.IsDelete == false &&
                                            x.IsActive == true))
            .Select(x => new { x.Title }).ToListAsync();
        if (usages.Any())
        {
            throw new BadRequestException(
                " این خدمت در قرارداد های " + string.Join(',', usages.Select(x => x.Title)) + " استفاده شده اند و قابل حذف نمی باشد");
        }
    }

    /// <summary>
    /// Returns the ids of deleted contracts of the current center that use this tariff as main and
    /// contain the service detail, or null when there are none, never an empty list.
    /// </summary>
    private async Task<List<int>?> GetUsagesInInsuranceContractAsync(int centerTariffId, int serviceDetailId)
    {
        var centerInfo = centerService.GetCenterId();
        var idsUsageInContract = await context.InsuranceContracts
            .AsNoTracking()
            .Include(x => x.Services)
            .FilterCenter(centerInfo)
            .Where(x => x.MainCenterTariffId == centerTariffId &&
                        x.Services.Any(s => s.ServiceDetailId == serviceDetailId && x.IsDelete))
            .Select(x => x.Id).ToListAsync();
        if (idsUsageInContract.Any())
        {
            return idsUsageInContract;
        }

        return null;
    }

    /// <summary>
    /// Removes one line from a tariff of the current center: it first blocks lines used by live
    /// contracts, then soft-deletes lines still referenced by deleted contracts and hard-deletes
    /// the rest.
    /// </summary>
    public async Task DeleteCenterTariffServiceAsync(int centerTariffId, int id)
    {
        var centerInfo = centerService.GetCenterId();
        var query = context.CenterTariffServices.Where(x => x.CenterTariff.ClinicId == centerInfo.ClinicId
                                                            && x.CenterTariff.OfficeId == centerInfo.OfficeId
                                                            && x.CenterTariffId == centerTariffId
                                                            && x.Id == id);
        var service =
            await query
                .FirstOrDefaultAsync();

        if (service == null)
        {
            throw new BadRequestException("اطلاعات خدمت یافت نشد");
        }


        // Runs before the soft-delete check, so a line used by a live contract throws before any
        // soft or hard delete is attempted.
        await ValidateUsageInInsuranceContractAsync(centerTariffId, service.ServiceDetailId);

        // The line was loaded with tracking, so setting IsDelete and saving updates that row.
        if (await GetUsagesInInsuranceContractAsync(centerTariffId, service.ServiceDetailId) != null)
        {
            service.IsDelete = true;
            await context.SaveChangesAsync();
            return;
        }

        // ExecuteDeleteAsync runs the DELETE at once, outside the change tracker, and needs no
        // SaveChangesAsync call.
        await query.ExecuteDeleteAsync();
    }

    /// <summary>
    /// Applies the single-line delete rules to every id in the request that belongs to the given
    /// tariff of the current center.
    /// </summary>
    public async Task DeleteMultipleCenterTariffServicesAsync(CenterTarifMultipleServiceDto dto)
    {
        var centerInfo = centerService.GetCenterId();

        var items = context.CenterTariffServices.Where(x => x.CenterTariff.ClinicId == centerInfo.ClinicId
                                                            && x.CenterTariff.OfficeId == centerInfo.OfficeId
                                                            && x.CenterTariffId == dto.CenterTarifId
                                                            && dto.ServiceIds.Contains(x.Id));

        // Unlike the single delete, no matching lines simply returns without error; ids that do
        // not match are ignored.
        if (items.Count() <= 0)
        {
            return;
        }

        // Each line is handled separately, and deletes run immediately without a surrounding
        // transaction, so a line that throws halfway leaves the earlier lines already deleted or
        // flagged.
        foreach (var item in items.ToList())
        {
            var query = items.Where(x => x.Id == item.Id);
            var service = await query.FirstOrDefaultAsync();


            if (service == null)
            {
                throw new BadRequestException("اطلاعات خدمت یافت نشد");
            }

            // The same order as in the single delete: live-contract usage throws, deleted-contract
            // usage leads to a soft delete, and anything else is hard-deleted.
            await ValidateUsageInInsuranceContractAsync(dto.CenterTarifId, service.ServiceDetailId);
            if (await GetUsagesInInsuranceContractAsync(dto.CenterTarifId, service.ServiceDetailId) != null)
            {
                service.IsDelete = true;
                await context.SaveChangesAsync();
                continue;
            }


            await query.ExecuteDeleteAsync();
        }
    }
}
