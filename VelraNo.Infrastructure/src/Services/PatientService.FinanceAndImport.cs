/*
 * Handles patient money matters, bulk patient import and SMS recipient lookup, all scoped to the
 * current center. Debt settlement depends on GetPatientBalanceAsync for its limits. It then builds
 * a single accounting document from bank accounting objects fetched in one call, and posts it only
 * after every payment row is built. Import walks the first worksheet row by row and creates each
 * patient through AddAsync.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using DNTCommon.Web.Core;
using DocumentFormat.OpenXml.Vml;
using DocumentFormat.OpenXml.Wordprocessing;
using HtmlAgilityPack;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using OfficeOpenXml;
using System.Security.Cryptography;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Application.DTOs.Requests.Reception;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.DTOs.Responses.Patient;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices.JavaScript;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Web;

namespace VelraNo.Infrastructure.Services;

public partial class PatientService : IPatientService, IScopedDependency
{
    public async Task<PagedList<GetPatientFinancialHistoryResponse>> GetPatientFinancialHistoryAsync(GetPatientFinancialHistoryRequest request)
    {
        // The center from the current request limits which receptions count as this patient's.
        var centerInfo = centerService.GetCenterId();

        // The reception IDs are loaded into memory first, so the transaction query below can match
        // them with a Contains list.
        var patientReceptionIds = await context.Receptions
            .FilterCenter(centerInfo)
            .Where(x => x.PatientId == request.PatientId)
            .Select(x => x.Id)
            .ToListAsync();

        // A patient with no receptions in this center gets an empty page without querying
        // transactions.
        if (!patientReceptionIds.Any())
        {
            return new PagedList<GetPatientFinancialHistoryResponse>();
        }

        // Only transactions with no wallet that link to at least one of the patient's receptions
        // are kept. A transaction linked to several of them is still a single row, because the
        // filter runs over transactions.
        return await context.BankTransactions
            .Include(x => x.Bank)
            .Where(x => x.WalletId == null && x.ReceptionIds.Any(rId => patientReceptionIds.Contains(rId.ReceptionId)))
            .ToPagedList<BankTransaction, GetPatientFinancialHistoryResponse>(mapper.ConfigurationProvider, request.PageNumber, request.PageSize);


    }
    public async Task<string> ImportPatientFromExcelAsync(IFormFile excelFile)
    {
        // A missing or zero-length upload is rejected before any parsing.
        if (excelFile == null || excelFile.Length == 0)
        {
            throw new ArgumentException("فایل نامعتبر است.");
        }

        using (var stream = new MemoryStream())
        {
            await excelFile.CopyToAsync(stream);
            using var package = new ExcelPackage(stream);
            // Only the first worksheet is read; any others are ignored.
            var worksheet = package.Workbook.Worksheets.FirstOrDefault();
            if (worksheet == null)
            {
                throw new Exception("Worksheet یافت نشد.");
            }
            var cnt = 0;
            // Row 1 is treated as a header. The loop stops at the first row whose column A is
            // empty, so a blank first-name cell ends the import even if later rows hold data.
            for (int row = 2; worksheet.Cells[row, 1].Value != null; row++)
            {

                // Columns are read by fixed position, in this order, from column A through column
                // L.
                var firstName = worksheet.Cells[row, 1].Text?.Trim();
                var lastName = worksheet.Cells[row, 2].Text?.Trim();
                var fatherName = worksheet.Cells[row, 3].Text?.Trim();
                var nationalCode = worksheet.Cells[row, 4].Text?.Trim();
                var birthDate = worksheet.Cells[row, 5].Text?.Trim();
                var genderText = worksheet.Cells[row, 6].Text?.Trim();
                var insurance = worksheet.Cells[row, 7].Text?.Trim();
                var address = worksheet.Cells[row, 8].Text?.Trim();
                var phoneNumber = worksheet.Cells[row, 9].Text?.Trim();
                var mobile = worksheet.Cells[row, 10].Text?.Trim();
                var secretary = worksheet.Cells[row, 11].Text?.Trim();
                var shortMobile = worksheet.Cells[row, 12].Text?.Trim();

                // A row is skipped when any patient already has the same national code. The check
                // is not limited to the current center and runs once per row.
                if (!await context.Patients.AnyAsync(x => x.User.NationalCode == nationalCode))
                {
                    // The national code doubles as the username. The password is 16 random bytes
                    // as 32 hex characters, and the SMS phone comes from the phone column (9), not
                    // the mobile column.
                    var patient = new CreatePatientDto
                    {
                        Patient = new PatientForCreateDto()
                        {
                            InsuranceId = await staticDataService.getInsuranceId(insurance),
                            AccountBalance = 0,
                            SmsPhone = phoneNumber,
                            DisableSmsNotifications = false
                        },
                        User = new UserForCreateDto()
                        {
                            FirstName = firstName,
                            LastName = lastName,
                            NationalCode = nationalCode,
                            PhoneNumber = phoneNumber,
                            Mobile = mobile,
                            UserName = nationalCode,
                            Password = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)),
                            BirthDate = staticDataService.GetMiladiDate(birthDate),
                            FatherName = fatherName,
                            Gender = staticDataService.getGender(genderText),
                            UserType = AppUserType.Patient
                        }

                    };
                    // cnt counts only the patients actually created, not skipped rows.
                    await AddAsync(patient);
                    cnt++;
                }
            }
            return "تعداد " + cnt + " نفر به مشتریان اضافه شدند";
        }

    }



    public async Task<string> GetSmsPhoneByPatientId(int patientId)
    {
        // Returns null when no patient has this ID.
        return await context.Patients
            .AsNoTracking()
            .Where(x => x.Id == patientId)
            .Select(x => x.SmsPhone)
            .FirstOrDefaultAsync();
    }

    public async Task DebtSettlementAsync(PatientDebtSettlementDto debtSettlementDto)
    {
        Ensure.ArgumentNotNull(debtSettlementDto, nameof(debtSettlementDto));

        // The balance is read from the accounting service for the patient's accounting object; a
        // patient without one reads as 0.
        long patientBalance = await GetPatientBalanceAsync(new GetPatientBalanceDto
        {
            OfficeId = debtSettlementDto.OfficeId,
            ClinicId = debtSettlementDto.ClinicId,
            PatientId = debtSettlementDto.PatientId
        });

        // A zero balance means there is nothing to settle.
        if (patientBalance == 0)
        {
            throw new BadRequestException("این بیمار در این مرکز بدهی ندارد");
        }

        // Example: with a balance of 500000, a total of 600000 is rejected and 500000 or less is
        // allowed.
        if (debtSettlementDto.TotalPaidAmount > patientBalance)
        {
            throw new BadRequestException("جمع مبالغ پرداختی نمی تواند بیشتر از بدهی بیمار باشد");
        }

        // Only bank payments not drawn from the patient account are sent, so the returned bank
        // objects match the payments handled in the loop.
        var accountingObjects = await albenorAccountingService.GetAccountingObjectForAccountDocumentAsync(new AddReceptionAccountingObjectDto
        {
            PatientIds = [debtSettlementDto.PatientId],
            Banks = [.. debtSettlementDto.Payments
                    .Where(x => x.BankId != null && !x.PaidFromPatientAccount)
                    .Select(x=> x.BankId!.Value)]
        });

        List<AddAccountDocumentDto.TransactionDto> transactions = [];

        foreach (var item in debtSettlementDto.Payments)
        {
            // One payment from the patient account aborts the whole settlement. Nothing has been
            // posted yet, because the document is added only at the end.
            if (item.PaidFromPatientAccount)
                throw new BadRequestException("پرداخت از حساب بیمار موقتا پشتیبانی نمی شود");

            {
                // The bank's accounting object is matched by the payment's BankId.
                var accountingObject = accountingObjects.BanksAcc
                    .FirstOrDefault(x => x.BankId == item.BankId);

                var subId = AccountingHelper.GetDefaultActionSubId(AccountingAction.PatientPaymentReception);
                var bankName = await context.Banks
                    .Where(x => x.Id == item.BankId)
                    .Select(x => x.Name)
                    .FirstOrDefaultAsync();

                // Each payment adds a debtor line for its own amount, while the single creditor
                // line below carries TotalPaidAmount. The document balances only when the payment
                // amounts add up to that total, e.g. 200000 + 300000 against 500000.
                transactions.Add(new AddAccountDocumentDto.TransactionDto
                {
                    AccountingObjectId = accountingObject.AccountingObjectId,
                    Amount = Convert.ToDecimal(item.Amount),
                    TransactionType = AccountTransactionType.Debtor,
                    SubsidiaryAccountId = subId,
                    Description = $"تراکنش واریز به حساب {bankName} بابت تسویه بدهی"
                });
            }
        }

        int patientSubId = AccountingHelper.GetDefaultActionSubId(AccountingAction.ReceptionGetOfPatient);
        var patientName = await context.Patients
            .Where(x => x.Id == debtSettlementDto.PatientId)
            .Select(x => x.User.FirstName + " " + x.User.LastName)
            .FirstOrDefaultAsync();

        // The patient's accounting object takes the credit side. The first one returned is used,
        // since exactly one patient ID was requested.
        transactions.Add(new()
        {
            AccountingObjectId = accountingObjects.PatientAcc.First().AccountingObjectId,
            Amount = Convert.ToDecimal(debtSettlementDto.TotalPaidAmount),
            TransactionType = AccountTransactionType.Creditor,
            SubsidiaryAccountId = patientSubId,
            Description = $"تراکنش تسویه بدهی بیمار {patientName}"
        });


        // The document is created already confirmed, stamped with local time and with the current
        // user's ID as creator.
        AddAccountDocumentDto acc = new()
        {
            Transactions = [.. transactions],
            Type = AccountingDocumentType.PatientPayment,
            Status = AccountDocumentStatus.Confirmed,
            RegisterDate = DateTime.Now,
            Description = "سند تسویه بدهی",
            CreatorId = httpContextAccessor.HttpContext.User.Identity!.GetUserId().ToString(),
            CustomType = 5,
        };

        await albenorAccountingService.AddAccountDocumentAsync(acc);
    }

    public async Task<IEnumerable<GetAllSmsPatientResponseDto>> GetAllSmsPatients(BaseCenterDto baseCenterDto, int? doctorId)
    {
        // Receptions are grouped by patient, so a patient with many receptions in the center
        // appears once.
        var patients = await context.Receptions
            .FilterCenter(baseCenterDto)
            .Include(x => x.Patient)
            .ThenInclude(x => x.User)
            .Where(x => x.Patient.DisableSmsNotifications == false && x.Patient.SmsPhone != null && x.Patient.SmsPhone != "")
            .Where(x => doctorId == null || x.DoneServices.Any(d => d.DoneServiceUsers.Any(u => u.DoctorId == doctorId)))
            .GroupBy(x => new { x.Patient.Id })
            .Select(x => new GetAllSmsPatientResponseDto
            {
                FirstName = x.First().Patient.User.FirstName,
                LastName = x.First().Patient.User.LastName,
                SmsPhoneNumber = x.First().Patient.SmsPhone!,
                PatientId = x.First().PatientId
            })
            .ToListAsync();

        return patients;
    }
}
