/*
 * Tests the patient service against the shared Users fixture. It covers registering a patient in a
 * clinic with a custom id, lookups by national code, custom id, archive code and user, balance and
 * payout checks, insurance and fingerprint updates, SMS recipient lists and visit summaries. It
 * also covers spreadsheet import and export, fetching images from a file store, and range filters
 * in search. Most tests seed rows with fixture.SaveAsync, open a scope bound to a clinic and
 * sometimes a user, and resolve IPatientService from it; a few calls go through the concrete
 * PatientService. The scope's clinic limits what the service sees, so rows of other clinics or
 * without a clinic are left out.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using OfficeOpenXml;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.Exceptions;
using VelraNo.Application.DTOs.Requests.CustomId;
using VelraNo.Application.DTOs.Requests.IxlaLix;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Domain.Entities.CustomId;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Infrastructure.Services;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Users;

[Collection("Users")]
public class PatientServiceTests(UsersFixture fixture)
{
    [Fact]
    public async Task A_new_patient_joins_the_center_once_with_a_custom_id_and_is_read_back_by_national_code()
    {
        var clinic = await fixture.ClinicAsync("patients");
        var insurance = await fixture.SaveAsync(new Insurance { Name = "free", CenterCode = "1" });
        var admin = await fixture.SaveAsync(new User { UserName = "ptadmin" });
        using var scope = fixture.Scope(admin.Id, clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<IPatientService>();
        // Request builds the same user and archive code on every call, so only the insurance id
        // differs between attempts: the first, with an insurance id that has no row, throws, the
        // second succeeds, and the third throws because the same patient data is already
        // registered.
        CreatePatientDto Request(int insuranceId) => new()
        {
            User = new UserForCreateDto { UserName = "pt1", NationalCode = "9990001111", FirstName = "Sara", Mobile = "0912", Password = "p" },
            Patient = new PatientForCreateDto { InsuranceId = insuranceId, ArchiveCode = "A-1" }
        };

        await Assert.ThrowsAsync<BadRequestException>(() => service.AddAsync(Request(int.MaxValue)));
        var (patient, customId) = await service.AddAsync(Request(insurance.Id));

        // Registration hands back a positive custom id along with the saved patient.
        Assert.True(customId > 0);
        var read = await service.GetByNationalCodeAsync("9990001111");
        Assert.Equal((patient.Id, "9990001111"), (read.Id, read.NationalCode));
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddAsync(Request(insurance.Id)));
    }

    [Fact]
    public async Task Nothing_is_paid_to_a_patient_without_credit_and_an_unknown_patient_has_no_balance()
    {
        // No wallet is saved for this patient and the scope has no clinic, so the balance reads 0
        // and a payout of 10 is refused; a patient id with no row throws instead of giving 0.
        var patient = await fixture.SaveAsync(new Patient { User = new User { UserName = "pt2" } });
        using var scope = fixture.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IPatientService>();

        Assert.Equal(0, await service.GetPatientBalanceAsync(new GetPatientBalanceDto { PatientId = patient.Id }));
        await Assert.ThrowsAsync<BadRequestException>(() => service.PayToPatientAsync(new PayToPatientDto { PatientId = patient.Id, TotalPaidAmount = 10, Payments = [] }));
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetPatientBalanceAsync(new GetPatientBalanceDto { PatientId = int.MaxValue }));
    }

    [Fact]
    public async Task A_patient_is_found_by_the_centers_custom_id_archive_code_and_user_and_the_highest_numeric_archive_code_is_read()
    {
        var clinic = await fixture.ClinicAsync("patient-codes");
        var patient = await fixture.SaveAsync(new Patient { User = new User { FirstName = "coded", NationalCode = "7771110001" } });
        // Both patients get custom ids in the same clinic, one with the numeric archive code "305"
        // and the other with "A7".
        await fixture.SaveAsync(new CustomPatientId { PatientId = patient.Id, ClinicId = clinic.Id, CustomId = 12, ArchiveCode = "305" });
        var other = await fixture.SaveAsync(new Patient { User = new User() });
        await fixture.SaveAsync(new CustomPatientId { PatientId = other.Id, ClinicId = clinic.Id, CustomId = 13, ArchiveCode = "A7" });
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<IPatientService>();

        var byCustomId = await service.GetByCustomIdAsync(new GetByCustomIdParams { CustomId = 12, ClinicId = clinic.Id });
        Assert.Equal((patient.Id, 12, "305"), (byCustomId.Id, byCustomId.CustomId, byCustomId.ArchiveCode));
        Assert.Equal(patient.Id, (await service.GetByArchiveCodeAsync(new GetPatientByArchiveCodeDto { ArchiveCode = "305", ClinicId = clinic.Id })).Id);
        Assert.Equal("7771110001", (await service.GetByUserIdAsync(patient.UserId)).NationalCode);
        // The maximum archive code comes back as "305", so the non-numeric "A7" is not taken as
        // the larger value.
        Assert.Equal("305", await service.GetMaxArchiveCodeAsync());
        // Custom id 12 looked up under a clinic id with no row throws rather than returning the
        // patient.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetByCustomIdAsync(new GetByCustomIdParams { CustomId = 12, ClinicId = int.MaxValue }));
        // The same archive-code lookup keyed by OfficeId instead of ClinicId does not find the
        // clinic's "A7" code and throws.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetByArchiveCodeAsync(new GetPatientByArchiveCodeDto { ArchiveCode = "A7", OfficeId = clinic.Id }));
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAsync(patient.Id));
    }

    [Fact]
    public async Task A_patients_insurance_and_fingerprint_are_replaced_and_unknown_ones_are_refused()
    {
        var clinic = await fixture.ClinicAsync("patient-updates");
        var insurance = await fixture.SaveAsync(new Insurance { Name = "new", CenterCode = "2" });
        var patient = await fixture.SaveAsync(new Patient { User = new User() });
        var outside = await fixture.SaveAsync(new Patient { User = new User() });
        // Only the first patient is linked to the clinic through CenterPatient; the second one
        // shows that updates are refused for a patient outside it.
        await fixture.SaveAsync(new CenterPatient { PatientId = patient.Id, ClinicId = clinic.Id });
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<IPatientService>();

        await service.UpdatePatientInsuranceAsync(new UpdatePatientInsuranceDto { PatientId = patient.Id, InsuranceId = insurance.Id });
        // The fingerprint bytes are stored on the patient's User, so reading them back needs
        // Include(x => x.User); data [1, 2] joined with image [3] gives 1, 2, 3.
        await service.UpdateFingerPrintAsync(new UpdatePatientFingerPrintRequestDto { PatientId = patient.Id, FingerPrintDataBytes = [1, 2], FingerPrintImageBytes = [3] });

        var saved = await fixture.Context(scope).Patients.AsNoTracking().Include(x => x.User).SingleAsync(x => x.Id == patient.Id);
        Assert.Equal(insurance.Id, saved.InsuranceId);
        Assert.Equal([1, 2, 3], saved.User.FingerPrintData.Concat(saved.User.FingerPrintImage));
        // An insurance id with no row, a patient id with no row, and a patient outside the clinic
        // each make the update throw.
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdatePatientInsuranceAsync(new UpdatePatientInsuranceDto { PatientId = patient.Id, InsuranceId = int.MaxValue }));
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdatePatientInsuranceAsync(new UpdatePatientInsuranceDto { PatientId = int.MaxValue, InsuranceId = insurance.Id }));
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateFingerPrintAsync(new UpdatePatientFingerPrintRequestDto { PatientId = outside.Id }));
    }

    [Fact]
    public async Task The_sms_lists_hold_the_centers_patients_with_a_mobile_that_take_messages()
    {
        var clinic = await fixture.ClinicAsync("patient-sms");
        var center = new BaseCenterDto(clinic.Id, null);
        // Three patients: one with a mobile number taking messages, one with SMS notifications
        // disabled, and the one named landline whose number starts with 021.
        var taking = await fixture.SaveAsync(new Patient { SmsPhone = "09121110001", User = new User { FirstName = "Reza", LastName = "K" } });
        var muted = await fixture.SaveAsync(new Patient { SmsPhone = "09121110002", DisableSmsNotifications = true, User = new User() });
        var landline = await fixture.SaveAsync(new Patient { SmsPhone = "0211110003", User = new User() });
        // Each patient is linked to the clinic and given a reception in it, created by the
        // patient's own user.
        foreach (var p in new[] { taking, muted, landline })
        {
            await fixture.SaveAsync(new CenterPatient { PatientId = p.Id, ClinicId = clinic.Id });
            await fixture.SaveAsync(new Reception { PatientId = p.Id, CreatorId = p.UserId, ClinicId = clinic.Id });
        }
        var doctor = await fixture.SaveAsync(new Doctor { User = new User(), MedicalSystemCode = "7", Expertise = new Expertise { Title = "e" } });
        // Only the taking patient gets a second reception with a done service carried out by the
        // doctor, which is the link the doctor filter matches later.
        await fixture.SaveAsync(new Reception { PatientId = taking.Id, CreatorId = taking.UserId, ClinicId = clinic.Id, DoneServices = [new DoneService { Count = 1,
            CenterServiceDetail = new CenterServiceDetail { ClinicId = clinic.Id, ServiceDetail = new ServiceDetail { Title = "sms visit" } }, DoneServiceUsers = [new DoneServiceUsers { DoctorId = doctor.Id }] }] });
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<IPatientService>();

        Assert.Equal("09121110001", await service.GetSmsPhoneByPatientId(taking.Id));
        // GetAllSms is reached through the concrete PatientService; it lists the taking patient
        // under the joined name "Reza K" and leaves out the number starting with 021.
        var all = await ((PatientService)service).GetAllSms(center);
        Assert.Contains(all, x => x.SmsPhoneNumber == "09121110001" && x.FullName == "Reza K");
        Assert.DoesNotContain(all, x => x.SmsPhoneNumber == "0211110003");
        // GetAllSmsPatients without a doctor returns the taking and 021 patients but not the muted
        // one; ids are sorted before comparing because the result order is not asserted.
        var patients = (await service.GetAllSmsPatients(center, null)).ToList();
        Assert.Equal([taking.Id, landline.Id], patients.Select(x => x.PatientId).Order());
        Assert.Contains(patients, x => x.FirstName == "Reza" && x.SmsPhoneNumber == "09121110001");
        // With the doctor id, only the patient who has a done service by that doctor remains.
        Assert.Equal([taking.Id], (await service.GetAllSmsPatients(center, doctor.Id)).Select(x => x.PatientId));
        // The new clinic has no SMS settings saved, so bulk sending throws, and the assertion pins
        // the exact message text.
        var error = await Assert.ThrowsAsync<BadRequestException>(() => service.SendBulkSmsAsync(new SendBulkSmsDto { Text = "hi", PageSize = 10, PageNumber = 1 }));
        Assert.Equal("تنظیمات پیامک مرکز انجام نشده است", error.Message);
    }

    [Fact]
    public async Task A_visit_summary_lists_the_patients_visited_receptions_of_the_center_only()
    {
        var clinic = await fixture.ClinicAsync("patient-visits");
        var patient = await fixture.SaveAsync(new Patient { User = new User() });
        // Three receptions: visited in the clinic, not visited in the clinic, and visited without
        // a clinic; only the first meets both conditions and appears in the summary.
        var visited = await fixture.SaveAsync(new Reception { PatientId = patient.Id, CreatorId = patient.UserId, ClinicId = clinic.Id, IsVisited = true, Comment = "seen" });
        await fixture.SaveAsync(new Reception { PatientId = patient.Id, CreatorId = patient.UserId, ClinicId = clinic.Id });
        await fixture.SaveAsync(new Reception { PatientId = patient.Id, CreatorId = patient.UserId, IsVisited = true });
        using var scope = fixture.Scope(clinicId: clinic.Id);

        var summary = Assert.Single(await scope.ServiceProvider.GetRequiredService<IPatientService>().GetVisitSummaryAsync(new GetVisitSummaryDto { PatientId = patient.Id }));

        Assert.Equal((visited.Id, "seen"), (summary.ReceptionId, summary.Comment));
        // A doctor filter matching no done service empties the summary.
        Assert.Empty(await scope.ServiceProvider.GetRequiredService<IPatientService>().GetVisitSummaryAsync(new GetVisitSummaryDto { PatientId = patient.Id, DoctorIds = [int.MaxValue] }));
    }

    [Fact]
    public async Task The_centers_patients_are_exported_to_a_sheet_and_new_ones_imported_from_one()
    {
        var clinic = await fixture.ClinicAsync("patient-excel");
        var insurance = await fixture.SaveAsync(new Insurance { Name = "excel-insurance", CenterCode = "3" });
        var admin = await fixture.SaveAsync(new User { UserName = "exceladmin" });
        using var scope = fixture.Scope(admin.Id, clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<IPatientService>();
        using var sheet = new ExcelPackage();
        var cells = sheet.Workbook.Worksheets.Add("p").Cells;
        // Cells are written from row 2, leaving row 1 empty, and from column 1; the assertions
        // below read column 1 back as first name, column 4 as national code, column 6 as gender
        // and column 7 as the insurance name.
        string[][] rows = [["Mina", "Sadr", "Ali", "6660001111", "", "زن", "excel-insurance", "", "09120000011", "09120000011"],
                           ["Omid", "Sadr", "Ali", "6660001112", "", "مرد", "excel-insurance", "", "09120000012", "09120000012"]];
        for (var r = 0; r < rows.Length; r++)
            for (var c = 0; c < rows[r].Length; c++)
                cells[r + 2, c + 1].Value = rows[r][c];
        var file = new MemoryStream(sheet.GetAsByteArray());

        // Importing the two new rows gives a message containing 2, and importing the same rows
        // again gives one containing 0.
        var message = await service.ImportPatientFromExcelAsync(new FormFile(file, 0, file.Length, "file", "patients.xlsx"));
        Assert.Contains("2", message);
        // The stream is rewound so the second FormFile reads the file from its start.
        file.Position = 0;
        Assert.Contains("0", await service.ImportPatientFromExcelAsync(new FormFile(file, 0, file.Length, "file", "patients.xlsx")));
        var imported = await fixture.Context(scope).Patients.AsNoTracking().Include(x => x.User).SingleAsync(x => x.User.NationalCode == "6660001111");
        // The insurance is matched by its name "excel-insurance" to its id, and the gender cell
        // "زن" is read as Gender.Female.
        Assert.Equal(("Mina", insurance.Id, Gender.Female), (imported.User.FirstName, imported.InsuranceId, imported.User.Gender));

        // ExportToExcel returns a stream that ExcelPackage opens; the text of every cell in the
        // first sheet is collected and both imported national codes are found in it.
        using var exported = new ExcelPackage(await service.ExportToExcel(new SearchPatientDto { PageSize = 10, PageNumber = 1 }));
        var text = exported.Workbook.Worksheets.First().Cells.Select(x => x.Text).ToList();
        Assert.Contains("6660001111", text);
        Assert.Contains("6660001112", text);
    }

    [Fact]
    public async Task A_patient_imported_from_a_sheet_does_not_log_in_with_the_national_code_as_password()
    {
        var clinic = await fixture.ClinicAsync("patient-import-login");
        await fixture.SaveAsync(new Insurance { Name = "import-insurance", CenterCode = "4" });
        var admin = await fixture.SaveAsync(new User { UserName = "importadmin" });
        using var scope = fixture.Scope(admin.Id, clinic.Id);
        // The national code from IxlaLixPatientTests.Code() goes in column 4 and is then tried as
        // both user name and password for patient login, which must be refused.
        var code = IxlaLixPatientTests.Code();
        using var sheet = new ExcelPackage();
        var cells = sheet.Workbook.Worksheets.Add("p").Cells;
        string[] row = ["Lida", "Sadr", "Ali", code, "", "زن", "import-insurance", "", "09120000013", "09120000013"];
        for (var c = 0; c < row.Length; c++)
            cells[2, c + 1].Value = row[c];
        var file = new MemoryStream(sheet.GetAsByteArray());

        Assert.Contains("1", await scope.ServiceProvider.GetRequiredService<IPatientService>().ImportPatientFromExcelAsync(new FormFile(file, 0, file.Length, "file", "patients.xlsx")));

        await Assert.ThrowsAsync<BadRequestException>(() => scope.ServiceProvider.GetRequiredService<IIxlaLixService>()
            .PatientLoginAsync(new IxlaLixLoginDto { Username = code, Password = code }));
    }

    [Fact]
    public async Task A_patients_images_come_from_the_file_store_in_the_order_asked_with_none_for_a_missing_one()
    {
        // A local Loopback server serves as the file store; the web host is rebuilt with
        // Setting:FileStoreBaseUrl pointing at it, and the scope comes from that factory instead
        // of fixture.Scope.
        await using var store = new VelraNo.Tests.ExternalServices.Loopback();
        await store.StartAsync();
        using var factory = fixture.Factory.WithWebHostBuilder(b => b.UseSetting("Setting:FileStoreBaseUrl", store.Url));
        using var scope = factory.Services.CreateScope();
        // An HttpContext whose Authorization header holds a bearer value is placed in the accessor
        // before the call.
        var request = new DefaultHttpContext();
        request.Request.Headers.Authorization = "Bearer caller";
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = request;
        // The canned answer lists ids 9 then 4 and has no entry for 7.
        store.Answer(200, """{"data":{"list":[{"id":9,"file":"OQ=="},{"id":4,"file":"NA=="}],"pagination":{"pageNumber":1,"pageSize":50,"totalCount":2}}}""");

        var images = await scope.ServiceProvider.GetRequiredService<IPatientService>().GetImages([4, 7, 9]);

        // Results follow the requested order 4, 7, 9, with an empty string for 7; one call was
        // made, and its decoded query asks for page 1 of size 50 with the ids joined by commas.
        Assert.Equal(["NA==", "", "OQ=="], images);
        Assert.Equal("?Page=1&PageSize=50&Id=4,7,9", Uri.UnescapeDataString(store.Calls.Single().Query));
    }

    [Fact]
    public async Task The_patient_search_finds_a_debt_and_a_reception_inside_the_ranges_asked()
    {
        var clinic = await fixture.ClinicAsync("patient-ranges");
        var creator = await fixture.SaveAsync(new User { UserName = "ranges-creator" });
        var patient = await fixture.SaveAsync(new Patient { User = new User { UserName = "pt-ranges", FirstName = "in-range" } });
        await fixture.SaveAsync(new CenterPatient { PatientId = patient.Id, ClinicId = clinic.Id });
        // A wallet balance of -300 in this clinic is matched as a debt of 300: inside 100 to 500,
        // outside 400 to 500.
        await fixture.SaveAsync(new Wallet { UserId = patient.UserId, ClinicId = clinic.Id, Balance = -300, DateModified = DateTime.Now });
        // Receptions fall 10 days before and 10 days after today, so the range of one day on
        // either side holds neither and the search is empty.
        foreach (var day in new[] { -10, 10 })
            await fixture.SaveAsync(new Reception { ClinicId = clinic.Id, PatientId = patient.Id, CreatorId = creator.Id, ReceptionDate = DateTime.Today.AddDays(day) });
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<IPatientService>();

        Assert.Equal(patient.Id, Assert.Single((await service.GetAsync(new SearchPatientDto { PageSize = 10, PageNumber = 1, DebtAmountFrom = 100, DebtAmountUpTo = 500 })).List).Id);
        Assert.Empty((await service.GetAsync(new SearchPatientDto { PageSize = 10, PageNumber = 1, DebtAmountFrom = 400, DebtAmountUpTo = 500 })).List);
        Assert.Empty((await service.GetAsync(new SearchPatientDto { PageSize = 10, PageNumber = 1, ReceptionDateFrom = DateTime.Today.AddDays(-1), ReceptionDateUpTo = DateTime.Today.AddDays(1) })).List);
    }
}
