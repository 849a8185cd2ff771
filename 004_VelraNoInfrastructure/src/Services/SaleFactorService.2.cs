using AutoMapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.DTOs.Requests.SaleFactors;
using VelraNo.Application.DTOs.Responses.Accounting;
using VelraNo.Application.DTOs.Responses.Factor;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.AccountingCreateAccountDocumentModel;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Application.Models;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Domain.Entities.WareHouseAccounts;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public partial class SaleFactorService : ISaleFactorService, IScopedDependency
{
    /// <summary>
    /// Deletes an invoice within the current center. Each line's warehouse movement is rolled back,
    /// then payments, lines and the invoice are removed. Any linked accounting document is deleted
    /// last.
    /// </summary>
    public async Task DeleteAsync(int factorId)
    {
        var centerInfo = _centerService.GetCenterId();
        var data = await _context.SaleFactors
            .Include(x => x.SaleFactorDetails).ThenInclude(x => x.MaterialInsuranceAmount)
            .Include(x => x.WareHouseTransactions).Include(x => x.Payments)
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == factorId);

        if (data == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        // Rollback runs once per line. Two lines with the same material trigger two rollback calls
        // for that material.
        foreach (var model in data.SaleFactorDetails)
        {
            await _warehouseService.RollBackWareHouseOperationAsync(new RollbackWarehouseOperationDto
            {
                SaleFactorId = data.Id, MaterialId = model.MaterialInsuranceAmount.MaterialId
            });
        }

        // Children are removed explicitly along with the parent, before the single
        // SaveChangesAsync.
        _context.SaleFactorPayments.RemoveRange(data.Payments);
        _context.SaleFactorDetails.RemoveRange(data.SaleFactorDetails);
        _context.SaleFactors.Remove(data);

        // The accounting document is removed only after the invoice deletion is saved. If that
        // external call fails, the invoice is already gone.
        await _context.SaveChangesAsync();

        // AccountDocumentId is read from the entity already loaded in memory, so it remains
        // available after the row is deleted.
        if (data.AccountDocumentId != null)
        {
            await _albenorAccountingService.DeleteAccountDocumentAsync(new()
            {
                AccountDocumentId = data.AccountDocumentId.Value,
            });
        }
    }

    /// <summary>
    /// Returns the lines of the invoice with this CustomId in the current clinic and office. If
    /// none match, the result is empty.
    /// </summary>
    public async Task<IEnumerable<SaleFactorDetailResponse>> GetDetailByCustomIdAsync(int customId)
    {
        var centerInfo = _centerService.GetCenterId();

        var query = _context.SaleFactorDetails
            .Where(x => x.Factor.ClinicId == centerInfo.ClinicId && x.Factor.OfficeId == centerInfo.OfficeId &&
                        x.Factor.CustomId == customId)
            .Include(x => x.MaterialInsuranceAmount.Material);

        return _mapper.Map<IEnumerable<SaleFactorDetailResponse>>(await query.AsNoTracking().ToListAsync())!;
    }


    public async Task<MemoryStream> ExportToExcelAsync(SearchFactorParams searchFactorParams)
    {
        Ensure.ArgumentNotNull(searchFactorParams, nameof(searchFactorParams));

        var centerInfo = _centerService.GetCenterId();

        var query = _context.SaleFactorDetails.AsNoTracking().Where(x =>
            x.Factor.ClinicId == centerInfo.ClinicId && x.Factor.OfficeId == centerInfo.OfficeId)
            .Include(x => x.Factor.Insurance)
            .Include(x => x.Factor.SupplementInsurance)
            .Include(x => x.Factor.Doctor.User)
            .Include(x => x.Factor.Patient.User).Include(x => x.Factor.Secretary).Include(x => x.Factor.Assistant)
            .Include(x => x.MaterialInsuranceAmount.Material)
            .OrderByDescending(x => x.CreateDate)
            .ThenBy(x => x.Factor.CustomId)
            .AsSingleQuery();

        // The date filters compare the date part only, so UpTo includes the whole last day.
        if (searchFactorParams.From != null)
        {
            query = query.Where(x => x.Factor.SaleDate.Date >= searchFactorParams.From);
        }

        if (searchFactorParams.UpTo != null)
        {
            query = query.Where(x => x.Factor.SaleDate.Date <= searchFactorParams.UpTo);
        }

        if (searchFactorParams.MaterialId != null)
        {
            query = query.Where(x => x.MaterialInsuranceAmount.MaterialId == searchFactorParams.MaterialId);
        }

        // The query is materialised first, and then rows are projected concurrently. GetPersonName
        // is awaited per row, and Task.WhenAll keeps the input order.
        var dto = await Task.WhenAll((await query.ToListAsync()).Select(async x => new ExportSaleFactorDetailsToExcelDto
        {
            FactorCustomId = x.Factor.CustomId,
            SaleDate = x.Factor.SaleDate.ToJalaliDate(),
            Count = x.Count,
            Discount = x.Discount,
            PersonName = await GetPersonName(x),
            FactorDiscount = x.Factor.SaleFactorDetails.Sum(c => c.Discount),
            FactorSum = x.Factor.FactorSum,
            MaterialName = x.MaterialInsuranceAmount.Material.Name,
            UnitPrice = x.UnitPrice,
            InsuranceShareAmount = x.InsuranceShareAmount,
            SupplementInsuranceShareAmount = x.SupplementInsuranceShareAmount,
            TechnicalAmount = x.Factor.TechnicalAmount
        }).ToList());


        var model = new ExportToExcelModel<ExportSaleFactorDetailsToExcelDto>()
        {
            Title = "گزارش فروش کالا",
            Items = dto.ToList(),
            SheetName = "sheet1"
        };

        return _documentService.ExportReportToExcel(model);
    }

    /// <summary>
    /// Works out each requested line's price split. Lines with a supplementary tariff are priced
    /// first. Lines left over are priced from the basic insurance tariff. Anything still unmatched
    /// is retried against the supplementary tariff. If lines remain unpriced after that, the whole
    /// request is rejected.
    /// </summary>
    public async Task<CalculateFactorDetailsResponse> CalculateFactorDetailsAsync(
        CalculateFactorDetailsDto request)
    {
        var response = new List<FactorDetailResponse>();

        // For each MaterialInsuranceAmountId, keeps one earlier sold line with a positive
        // UnitPrice. Its CreateDate is later matched against the tariff's effective-date range.
        var insuranceDetails =
            await _context.SaleFactorDetails
                .Include(x => x.MaterialInsuranceAmount.Material)
                .Include(x => x.MaterialInsuranceAmount.Insurance)
                .Where(x => request.SaleFactorDetails.Select(y => y.MaterialInsuranceAmountId)
                    .Contains(x.MaterialInsuranceAmountId))
                .GroupBy(x => x.MaterialInsuranceAmountId)
                .Select(x => new { Data = x.FirstOrDefault(c => c.UnitPrice > 0) })
                .AsNoTracking()
                .ToListAsync();


        // Min and Max throw on an empty sequence. So if no earlier sale exists for any requested
        // line, the method fails here before pricing anything.
        var minCreateDate = insuranceDetails.Min(x => x.Data.CreateDate);
        var maxCreateDate = insuranceDetails.Max(x => x.Data.CreateDate);

        // A stored FinalPayable wins. Only a zero or negative FinalPayable makes the share be
        // recomputed from the stored unit price, the shares, the count and the discount.
        var functionCalculateFactorDetailSum = new Func<IEnumerable<SaleFactorDetail>, decimal>(data =>
        {
            return data.Sum(x => x.FinalPayable > 0
                ? x.FinalPayable
                : MathExtentions.Calculate(x.UnitPrice, spAmount: x.InsuranceShareAmount,
                    sesAmount: x.SupplementInsuranceShareAmount, userAmount: x.UserShareAmount, x.Count, x.Discount));
        });

        // This query is not run here. It is built once and only materialised below, so the date
        // window from minCreateDate and maxCreateDate applies when ToListAsync runs.
        var supplementDetails = _context.SupplementInsuranceShareAmounts
            .Include(x => x.Material)
            .Where(x => x.SupplementInsuranceId == request.SupplementInsuranceId)
            .Where(x => x.EffectiveDate >= minCreateDate || x.EffectiveDate == maxCreateDate)
            .Where(x => request.SaleFactorDetails.Select(y => y.MaterialInsuranceAmountId)
                .Contains(x.MaterialInsuranceAmountId))
            .AsNoTracking()
            .GroupBy(x => x.MaterialInsuranceAmountId)
            .Select(x =>
                new
                {
                    response = x.OrderByDescending(x => x.EffectiveDate).FirstOrDefault(),
                    minDate = x.Min(x => x.EffectiveDate),
                    maxDate = x.Max(x => x.EffectiveDate)
                });

        var sumSupplementInsurances = await supplementDetails.ToListAsync();
        foreach (var item1 in sumSupplementInsurances)
        {
            var supplement = item1.response;

            // Only past sales whose CreateDate lies within this tariff group's effective-date span
            // count toward the supplementary share. Within that span, a sale counts if it already
            // had a FinalPayable, or if its UnitPrice and InsuranceShareAmount equal the current
            // tariff's.
            var ins = insuranceDetails.Where(x =>
                x.Data.CreateDate >= item1.minDate && x.Data.CreateDate <= item1.maxDate &&
                (x.Data.FinalPayable > 0 ||
                 (x.Data.UnitPrice == supplement!.UnitPrice &&
                  x.Data.InsuranceShareAmount == supplement.InsuranceShareAmount))).Select(x => x.Data);

            var invoice = request.SaleFactorDetails.FirstOrDefault(x =>
                x.MaterialInsuranceAmountId == supplement!.MaterialInsuranceAmountId);

            // Sum over the matching past sales. If nothing matches, this is zero, and the
            // supplementary share is computed from zero.
            var finalPayable = functionCalculateFactorDetailSum(ins);

            // Kept before the coefficient is applied. The response shows the raw supplementary
            // share, while FinalPayable carries the coefficient-adjusted value.
            var finalPayableWithoutZarib = finalPayable;

            //در اکچوال مقدار ضریب پوشش کشوری بدون عدد دو ممیز سی یک هشت ذخیره میشود
            var zariPoshesh = supplement!.Coefficient / 100;
            // Coefficient is stored as a percentage, so a stored 70 is passed in as 70 / 100.
            finalPayable = MathExtentions.Calculate(supplement.UnitPrice,
                spAmount: supplement.ActualAmount,
                sesAmount: finalPayable, userAmount: supplement.UserShareAmount, invoice!.Count, invoice.Discount,
                zariPoshesh);

            var detailResponse = new FactorDetailResponse
            {
                Count = invoice!.Count,
                Discount = invoice.Discount,
                MaterialId = supplement.MaterialId,
                MaterialCode = supplement.Material.Code,
                MaterialName = supplement.Material.Name,
                SaleType = invoice.SaleType,
                UnitPrice = supplement.UnitPrice,
                InsuranceShareAmount = supplement.ActualAmount,
                SupplementInsuranceShareAmount = finalPayableWithoutZarib,
                UserShareAmount = supplement.UserShareAmount,
                SupplementId = request.SupplementInsuranceId,
                MaterialInsuranceAmountId = invoice.MaterialInsuranceAmountId,
                FinalPayable = finalPayable,
                FinalPayableUser = MathExtentions.Calculate(supplement.UnitPrice, spAmount: supplement.ActualAmount,
                    sesAmount: finalPayable, userAmount: supplement.UserShareAmount, invoice!.Count, invoice.Discount,
                    zariPoshesh, isSum: false),
                ZaribPoshesh = supplement.Coefficient,
                BeforeDiscount =
                    MathExtentions.Calculate(supplement.UnitPrice, count: invoice.Count, isMulZarib: false),
                IsSupplement = true
            };

            // The patient's share is the debtor side. Insurer plus supplementary insurer are the
            // creditor side.
            detailResponse.DebtorAmount = detailResponse.UserShareAmount;
            detailResponse.CreditorAmount = detailResponse.ActualSp + detailResponse.ActualSes;

            // Count is a divisor here, so a zero count on a requested line cannot pass this point.
            detailResponse.FinalPayableUnitPrice = detailResponse.FinalPayable / detailResponse.Count;
            detailResponse.FinalPayableUserUnitPrice = detailResponse.FinalPayableUser / detailResponse.Count;

            response.Add(detailResponse);
        }

        // Requested lines with no supplementary tariff group. Only these fall through to the basic
        // insurance pricing and the later retry.
        var notFindedInsuranceShareAmounts =
            request.SaleFactorDetails.Where(x => !sumSupplementInsurances.Select(y => y.response!.MaterialInsuranceAmountId)
                .Contains(x.MaterialInsuranceAmountId)).ToList();


        var minCreateDateInsurance = insuranceDetails.Min(x => x.Data.CreateDate);
        var maxCreateDateInsurance = insuranceDetails.Max(x => x.Data.CreateDate);
        // The same date window as the supplementary query is used, so both tariffs are filtered
        // against the same earlier sales.
        var insuranceData = _context.InsuranceShareAmounts.Include(x => x.Material)
            .Where(x => x.InsuranceId == request.InsuranceId)
            .Where(x => x.EffectiveDate >= minCreateDateInsurance || x.EffectiveDate == maxCreateDateInsurance)
            .Where(x => request.SaleFactorDetails.Select(y => y.MaterialInsuranceAmountId)
                .Contains(x.MaterialInsuranceAmountId))
            .AsNoTracking().GroupBy(x => x.MaterialInsuranceAmountId)
            .Select(x => new
            {
                Response = x.OrderByDescending(c => c.EffectiveDate).FirstOrDefault(),
                minDate = x.Min(x => x.EffectiveDate),
                maxDate = x.Max(x => x.EffectiveDate)
            });

        var sumInsuranceShareAmounts = await insuranceData.ToListAsync();
        foreach (var item in sumInsuranceShareAmounts)
        {
            var insurance = item.Response;
            // For basic insurance, only UnitPrice has to match the tariff. The insurer's share
            // itself is what gets recomputed.
            var ins = insuranceDetails.Where(x =>
                x.Data.CreateDate >= item.minDate && x.Data.CreateDate <= item.maxDate &&
                (x.Data.FinalPayable > 0 || x.Data.UnitPrice == insurance!.UnitPrice)).Select(x => x.Data);

            // First, not FirstOrDefault. A tariff row is only returned for ids taken from the
            // request, so a matching line is expected here.
            var invoice = request.SaleFactorDetails.First(x =>
                x.MaterialInsuranceAmountId == insurance!.MaterialInsuranceAmountId);


            var finalPayable = functionCalculateFactorDetailSum(ins);

            // There is no supplementary insurer on this path. The supplementary share is passed as
            // zero and no coefficient is applied.
            finalPayable = MathExtentions.Calculate(insurance!.UnitPrice,
                spAmount: finalPayable,
                sesAmount: 0, userAmount: insurance.UserShareAmount, invoice!.Count, invoice.Discount);


            var detailResponse = new FactorDetailResponse
            {
                Count = invoice.Count,
                Discount = invoice.Discount,
                MaterialId = insurance.MaterialId,
                MaterialCode = insurance.Material.Code,
                MaterialName = insurance.Material.Name,
                SaleType = invoice.SaleType,
                UnitPrice = insurance.UnitPrice,
                InsuranceShareAmount = finalPayable,
                SupplementInsuranceShareAmount = 0,
                UserShareAmount = insurance.UserShareAmount,
                InsuranceId = request.InsuranceId,
                MaterialInsuranceAmountId = invoice.MaterialInsuranceAmountId,
                FinalPayable = finalPayable,
                FinalPayableUser = MathExtentions.Calculate(insurance.UnitPrice, spAmount: finalPayable,
                    sesAmount: 0, userAmount: insurance.UserShareAmount, invoice.Count, invoice.Discount,
                    isSum: false),
                BeforeDiscount =
                    MathExtentions.Calculate(insurance.UnitPrice, count: invoice.Count, isMulZarib: false),
            };

            detailResponse.DebtorAmount = detailResponse.UserShareAmount;
            detailResponse.CreditorAmount = detailResponse.ActualSp + detailResponse.ActualSes;


            detailResponse.FinalPayableUnitPrice = detailResponse.FinalPayable / detailResponse.Count;
            detailResponse.FinalPayableUserUnitPrice = detailResponse.FinalPayableUser / detailResponse.Count;

            response.Add(detailResponse);
        }

        var notFindedSupplements = new List<FactorDetailResponse>();

        if (notFindedInsuranceShareAmounts.Any())
        {
            // A second supplementary lookup, limited to the lines still unpriced. Matching here
            // uses UnitPrice only, not InsuranceShareAmount.
            notFindedSupplements = _context.SupplementInsuranceShareAmounts
                .Include(x => x.Material)
                .Where(x => x.SupplementInsuranceId == request.SupplementInsuranceId)
                .Where(x => x.EffectiveDate >= minCreateDate || x.EffectiveDate == maxCreateDate)
                .Where(x => notFindedInsuranceShareAmounts.Select(c => c.MaterialInsuranceAmountId)
                    .Contains(x.MaterialInsuranceAmountId))
                .AsNoTracking()
                .GroupBy(x => x.MaterialInsuranceAmountId)
                .Select(x =>
                    new
                    {
                        response = x.OrderByDescending(x => x.EffectiveDate).FirstOrDefault(),
                        minDate = x.Min(x => x.EffectiveDate),
                        maxDate = x.Max(x => x.EffectiveDate)
                    }).AsEnumerable().Select(x =>

                    {
                        var supplement = x.response;
                        var ins = insuranceDetails.Where(xx =>
                            xx.Data.CreateDate >= x.minDate && xx.Data.CreateDate <= x.maxDate &&
                            xx.Data.UnitPrice == supplement!.UnitPrice).Select(xx => xx.Data);

                        var invoice = request.SaleFactorDetails.FirstOrDefault(x =>
                            x.MaterialInsuranceAmountId == supplement!.MaterialInsuranceAmountId);


                        var finalPayable = functionCalculateFactorDetailSum(ins);

                        var finalPayableWithoutZarib = finalPayable;

                        //در اکچوال مقدار ضریب پوشش کشوری بدون عدد دو ممیز سی یک هشت ذخیره میشود
                        var zariPoshesh = supplement!.Coefficient / 100;
                        finalPayable = MathExtentions.Calculate(supplement.UnitPrice,
                            spAmount: supplement.ActualAmount,
                            sesAmount: finalPayable, userAmount: supplement.UserShareAmount, invoice!.Count,
                            invoice.Discount,
                            zariPoshesh);

                        var detailResponse = new FactorDetailResponse
                        {
                            Count = invoice!.Count,
                            Discount = invoice.Discount,
                            MaterialId = supplement.MaterialId,
                            MaterialCode = supplement.Material.Code,
                            MaterialName = supplement.Material.Name,
                            SaleType = invoice.SaleType,
                            UnitPrice = supplement.UnitPrice,
                            InsuranceShareAmount = supplement.ActualAmount,
                            SupplementInsuranceShareAmount = finalPayableWithoutZarib,
                            UserShareAmount = supplement.UserShareAmount,
                            SupplementId = request.SupplementInsuranceId,
                            MaterialInsuranceAmountId = invoice.MaterialInsuranceAmountId,
                            FinalPayable = finalPayable,
                            FinalPayableUser = MathExtentions.Calculate(supplement.UnitPrice,
                                spAmount: supplement.ActualAmount,
                                sesAmount: finalPayable, userAmount: supplement.UserShareAmount, invoice!.Count,
                                invoice.Discount,
                                zariPoshesh, isSum: false),
                            ZaribPoshesh = supplement.Coefficient,
                            BeforeDiscount = MathExtentions.Calculate(supplement.UnitPrice, count: invoice.Count,
                                isMulZarib: false),
                            IsSupplement = true
                        };

                        detailResponse.DebtorAmount = detailResponse.UserShareAmount;
                        detailResponse.CreditorAmount = detailResponse.ActualSp + detailResponse.ActualSes;

                        detailResponse.FinalPayableUnitPrice = detailResponse.FinalPayable / detailResponse.Count;
                        detailResponse.FinalPayableUserUnitPrice =
                            detailResponse.FinalPayableUser / detailResponse.Count;

                        return detailResponse;
                    }).ToList();

            response.AddRange(notFindedSupplements);
        }

        // Drops the lines just priced by the retry. Whatever remains has no usable tariff at all.
        notFindedInsuranceShareAmounts = notFindedInsuranceShareAmounts.Where(x =>
                !notFindedSupplements.Select(y => y.MaterialInsuranceAmountId).Contains(x.MaterialInsuranceAmountId))
            .ToList();

        if (notFindedInsuranceShareAmounts.Any())
        {
            // Builds a readable code and name list of the unpriced materials for the error
            // message.
            var materialNames = await _context.MaterialInsuranceAmounts
                .Include(x => x.Material)
                .Where(x =>
                    notFindedInsuranceShareAmounts.Select(c => c.MaterialInsuranceAmountId).Contains(x.Id))
                .Select(x => $"[کد {x.Material.Code} -- نام {x.Material.Name}]")
                .ToListAsync();

            throw new BadRequestException(
                $"لیست کالا های {string.Join(',', materialNames)} در شعاع تاریخ فعلی یا تاریخ جلوتر از رکورد های تعرفه ای وجود ندارند. لطفا ابتدا تاریخ جدید را در تعرفه بیمه ثبت نمایید. در صورتی که این رویداد گزارش میشود به این دلیل است که تاریخ های مذکور بعد یا قبل تاریخ فعلی ثبت شده است");
        }

        // Payments are calculated from the original request, not from the priced lines above.
        return new CalculateFactorDetailsResponse
        {
            SaleFactorDetails = response,
            SaleFactorPayments = (await PaymentCalculator(request)).Item1
        };
    }

    /// <summary>
    /// Creates one accounting document per invoice. A second attempt is refused until the existing
    /// document is deleted.
    /// </summary>
    public async Task CreateAccountDocumentAsync(int factorId)
    {
        var centerInfo = _centerService.GetCenterId();
        var data = await _context.SaleFactors.Include(x => x.Payments)
            .Include(x => x.SaleFactorDetails).ThenInclude(x => x.MaterialInsuranceAmount).FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == factorId);

        if (data == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        if (data.AccountDocumentId != null)
        {
            throw new BadRequestException(
                "برای این مورد قبلا سند ثبت شده است. جهت ثبت مجدد, ابتدا اقدام به حذف سند مرتبط نمایید");
        }

        // An invoice with no CustomId is sent as number 0.
        var accoundDocumentId = await _warHouseAccService.AddSaleFactorAccountDocumentAsync(new()
        {
            SaleDate = data.SaleDate,
            TechnicalAmount = data.TechnicalAmount,
            Description = data.Description,
            WareHouseId = data.WareHouseId,
            AccountingPersonId = data.AccountingPersonId,
            DoctorId = data.DoctorId,
            PatientId = data.PatientId,
            SecretaryId = data.SecretaryId,
            AssistantId = data.AssistantId,
            InsuranceId = data.InsuranceId,
            SupplementInsuranceId = data.SupplementInsuranceId,
            Payments = data.Payments.Select(x => new FactorPayments { Amount = x.Amount, BankId = x.BankId }).ToList(),
            SaleFactorDetails = data.SaleFactorDetails.Select(x => new SaleFactorDetailDto
            {
                MaterialInsuranceAmountId = x.MaterialInsuranceAmountId,
                UnitPrice = x.UnitPrice,
                InsuranceShareAmount = x.InsuranceShareAmount,
                SupplementInsuranceShareAmount = x.SupplementInsuranceShareAmount,
                UserShareAmount = x.UserShareAmount,
                Count = x.Count,
                Discount = x.Discount
            }).ToList()
        }, data.CustomId ?? 0);

        // The returned id is saved back, so the duplicate check above works on the next call.
        data.AccountDocumentId = accoundDocumentId;
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// The external document is deleted first. The link is only cleared if that call returns
    /// without throwing.
    /// </summary>
    public async Task DeleteAccountDocumentAsync(int factorId)
    {
        var centerInfo = _centerService.GetCenterId();
        var data = await _context.SaleFactors
            .FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == factorId);

        if (data == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        if (data.AccountDocumentId == null)
        {
            throw new BadRequestException("برای این مورد سندی ثبت نشده است");
        }

        await _albenorAccountingService.DeleteAccountDocumentAsync(new()
        {
            AccountDocumentId = data.AccountDocumentId.Value
        });

        data.AccountDocumentId = null;
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Totals sales per customer, for the year and month given to FilterCorrections.
    /// </summary>
    public async Task<SalesOverviewByCustomerResponse> SalesOverviewByCustomerAsync(SalesOverviewRequest request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var centerInfo = _centerService.GetCenterId();

        var query = _context.SaleFactors.Where(x =>
            x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId).FilterCorrections(x => x.SaleDate, request.Year, request.Month);

        var result = await query.GroupBy(x => new { x.CustomerType, x.CustomerId })
            .Select(x => new
            {
                x.Key.CustomerId,
                x.Key.CustomerType,
                Sum = x.Sum(c => c.FactorSum),
            }).ToListAsync();

        // Names are looked up per type, one query each. Patients are matched on CusId and doctors
        // on Id.
        var allPatientCutomerIds = result.Where(x => x.CustomerType == SaleCustomerType.Patient)
            .Select(x => x.CustomerId).ToList();
        var allPatientsName = await _context.Patients.Include(x => x.User).Where(x =>
                x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId &&
                allPatientCutomerIds.Contains(x.CusId))
            .Select(x => new { x.CusId, x.User!.Name, x.User.Surname }).ToListAsync();

        var allDoctorsCutomerIds = result.Where(x => x.CustomerType == SaleCustomerType.Doctor)
            .Select(x => x.CustomerId).ToList();
        var allDoctorsName = await _context.Doctors.Include(x => x.User).Where(x =>
                x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId &&
                allDoctorsCutomerIds.Contains(x.Id))
            .Select(x => new { x.Id, x.User!.Name, x.User.Surname }).ToListAsync();

        // All "Others" customers are reported as one combined sum, alongside their individual
        // rows.
        var others = result.Where(x => x.CustomerType == SaleCustomerType.Others).Sum(x => x.Sum);

        var mappedResult = result.Select(x => new SalesOverviewCustomerResponse
        {
            Id = x.CustomerId,
            Type = x.CustomerType,
            Sum = x.Sum,
        }).ToList();

        foreach (var item in mappedResult)
        {
            switch (item.Type)
            {
                case SaleCustomerType.Others:
                    item.FullName = "سایرین";
                    break;
                case SaleCustomerType.Doctor:
                    // If no matching doctor or patient is found, FullName stays null.
                    item.FullName = allDoctorsName.Where(x => x.Id == item.Id).Select(x => x.Name + " " + x.Surname)
                        .FirstOrDefault();
                    break;
                case SaleCustomerType.Patient:
                    item.FullName = allPatientsName.Where(x => x.CusId == item.Id).Select(x => x.Name + " " + x.Surname)
                        .FirstOrDefault();

                    break;
            }
        }

        // UpTo acts as a minimum sum here. Customers below it are dropped from the list, but they
        // still count in the overall Sum.
        mappedResult.RemoveAll(x => x.Sum < request.UpTo);

        return new SalesOverviewByCustomerResponse
        {
            Customers = mappedResult,
            Sum = result.Sum(x => x.Sum),
            OthersSum = others
        };
    }

    /// <summary>
    /// Totals sales per material, using the same FinalPayable-or-recompute rule as the invoice
    /// pricing.
    /// </summary>
    public async Task<SaleOverviewByMaterialResponse> SalesOverviewByMaterialAsync(SalesOverviewRequest request)
    {
        var centerInfo = _centerService.GetCenterId();

       var result = await _context.SaleFactorDetails.AsNoTracking()
            .Where(x => x.Factor.ClinicId == centerInfo.ClinicId && x.Factor.OfficeId == centerInfo.OfficeId)
            .Include(x => x.MaterialInsuranceAmount).FilterCorrections(x => x.Factor.SaleDate, request.Year, request.Month)
            .GroupBy(x => x.MaterialInsuranceAmount.MaterialId)
           .Select(x => new
           {
               merterialId = x.Key,
               factorSum = x.Sum(c => c.FinalPayable != 0
                   ? c.FinalPayable
                   : MathExtentions.Calculate(c.UnitPrice, c.InsuranceShareAmount, c.SupplementInsuranceShareAmount,
                       c.UserShareAmount, c.Count, c.Discount))
           }).ToListAsync();

        var materialIds = result.Select(x => x.merterialId).ToList();
        
        var materials = await _context.Materials.Where(x => materialIds.Contains(x.Id))
            .Select(x => new
            {
                x.Id, x.Name
            }).ToListAsync();

        return new SaleOverviewByMaterialResponse
        {
            Sum = result.Sum(x => x.factorSum),
            Materials = result.Select(x => new SaleOverviewMaterialResponse()
            {
                Id = x.merterialId,
                Sum = x.factorSum,
                Name = materials.Where(c => c.Id == x.merterialId).Select(c => c.Name).FirstOrDefault()
            }).Where(x => x.Sum >= request.UpTo).ToList()
        };
    }
}
