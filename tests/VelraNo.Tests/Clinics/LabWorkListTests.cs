/*
 * Tests ILaboratoryService against one seeded lab reception, covering work-list rows, print pages,
 * group counts and labels, plus lab tests imported from Excel. The first test builds one reception
 * with two tests in a tagged group. The first test has a label and a result. The second has no
 * label, no result and is left off printed labels. Every view is then checked against that setup.
 * The second test builds small workbooks with EPPlus and imports them twice: once as an uploaded
 * IFormFile and once from a file written beside the test binaries.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using OfficeOpenXml;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Laboratory;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// The laboratory's work list, its print pages, group counts and labels, and the tests imported from Excel.
/// </summary>
[Collection("Clinics")]
public class LabWorkListTests(ClinicsFixture fx)
{
    [Fact]
    public async Task A_lab_reception_shows_its_tests_as_columns_pages_groups_and_labels()
    {
        var office = await fx.Office();
        // A random six-character tag keeps group and test names unique in the shared database.
        var tag = Guid.NewGuid().ToString("N")[..6];
        var group = await fx.SaveAsync(new ServiceDetailGroup { Name = "Hematology " + tag, Order = 1 });
        var cbc = new ServiceDetail { Title = "Blood count", Label = "CBC " + tag, ShowInLabWorkList = true, GroupId = group.Id };
        var fbs = new ServiceDetail { Title = "FBS " + tag, ShowInLabWorkList = true, GroupId = group.Id, DoNotShowInPrintLabLabel = true };
        var patient = Seed.NewUser(AppUserType.Patient);
        // A birth date 30 years back is expected to print as age "30".
        patient.BirthDate = DateTime.Today.AddYears(-30);
        patient.Gender = Gender.Female;
        var reception = await fx.SaveAsync(new Reception { OfficeId = office.Id, CustomId = 7, Department = new Department { Title = "Lab", Type = DepartmentType.Laboratory, OfficeId = office.Id },
            Patient = new Patient { User = patient }, Creator = patient, ReceptionDate = DateTime.Now,
            Doctor = new Doctor { MedicalSystemCode = "9", User = Seed.NewUser(AppUserType.Doctor), Expertise = new Expertise { Title = "Lab" } }, DoneServices = [
                new DoneService { Count = 1, NumericResult = 5, CenterServiceDetail = new CenterServiceDetail { ServiceDetail = cbc, OfficeId = office.Id } },
                new DoneService { Count = 1, CenterServiceDetail = new CenterServiceDetail { ServiceDetail = fbs, OfficeId = office.Id } }] });
        using var scope = fx.Request(office.Id);
        var service = scope.Get<ILaboratoryService>();

        // Each row is a dictionary. The reception's custom id is the string "7", and test columns
        // are keyed by Label when one is set and by Title otherwise.
        var row = Assert.Single((await service.GetWorkListV2Async(new GetLabWorkListParams { PageNumber = 1, PageSize = 10 })).List);
        Assert.Equal(("7", 5m, null), (row["receptionCustomId"], ((DoneServiceResult)row[cbc.Label]).NumericResult, ((DoneServiceResult)row[fbs.Title]).NumericResult));
        // int.MaxValue matches no test, so the filter empties the list.
        Assert.Empty((await service.GetWorkListV2Async(new GetLabWorkListParams { PageNumber = 1, PageSize = 10, ServiceDetailId = int.MaxValue })).List);
        // The reception, with one answered and one unanswered test, still appears when HasResult
        // is false.
        Assert.Single((await service.GetWorkListV2Async(new GetLabWorkListParams { PageNumber = 1, PageSize = 10, HasResult = false })).List);

        var page = Assert.Single(await service.GetWorkListV2ForPrintAsync(new GetLabWorkListParams()));
        // In the print header the custom id is the number 7, not a string.
        Assert.Equal((7, "30"), (Assert.Single(page.Headers).ReceptionCustomId, page.Headers[0].Age));
        // The rows are sorted before comparing, since only their set of titles matters.
        Assert.Equal([cbc.Label, fbs.Title], page.Rows.Select(x => x.Title).Order());

        var counted = Assert.Single(await service.GetGroupsAsync(new GetLabWorkListParams()));
        // The group reports a DoneServiceCount of 1, although both of the reception's tests belong
        // to it.
        Assert.Equal((group.Id, group.Name, 1), (counted.Id, counted.Name, counted.DoneServiceCount));

        var labels = await service.GetLabelsAsync(reception.Id);
        Assert.Equal((7, group.Name), (labels.Info.ReceptionCustomId, Assert.Single(labels.LabelGroups).Name));
        // Only the labelled test appears, since the other test has DoNotShowInPrintLabLabel set.
        Assert.Equal([cbc.Label], labels.LabelGroups[0].Labels);
        // ExecuteUpdateAsync clears the gender in the database without going through tracked
        // entities. The label read must then cope with a null gender.
        await scope.Get<VelraNo.Persistence.DataContext.ApplicationDbContext>().Users.Where(x => x.Id == patient.Id).ExecuteUpdateAsync(s => s.SetProperty(x => x.Gender, (Gender?)null));
        Assert.Null((await service.GetLabelsAsync(reception.Id)).Info.Patient.Gender);
        // An unknown reception id makes GetLabelsAsync throw BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetLabelsAsync(int.MaxValue));
    }

    [Fact]
    public async Task Lab_tests_are_imported_from_an_excel_sheet_into_groups_with_their_units()
    {
        using var scope = fx.Request(null);
        var context = fx.Context(scope);
        // Offices are added one by one until an office with Id 3 exists; nothing is added when it
        // already does.
        while (!await context.Offices.AnyAsync(x => x.Id == 3))
            await fx.Office();
        var tag = Guid.NewGuid().ToString("N")[..6];
        // The workbook fills row 2 in columns 1, 3, 4, 5 and 8 with row number, title, a tagged
        // code, section and unit. Row 3 has only a number and a title.
        byte[] Sheet(string name)
        {
            using var package = new ExcelPackage();
            var sheet = package.Workbook.Worksheets.Add("Tests");
            sheet.Cells[1, 1].Value = "Row";
            sheet.Cells[2, 1].Value = 1;
            sheet.Cells[2, 3].Value = name;
            sheet.Cells[2, 4].Value = "S" + tag;
            sheet.Cells[2, 5].Value = "Section " + tag;
            sheet.Cells[2, 8].Value = "mg/dl";
            sheet.Cells[3, 1].Value = 2;
            sheet.Cells[3, 3].Value = name + " 2";
            return package.GetAsByteArray();
        }
        var service = scope.Get<ILaboratoryService>();
        // The cast reaches the implementation's IFormFile import. The parameterless import below
        // goes through the interface.
        var upload = (VelraNo.Infrastructure.Services.LaboratoryService)service;

        var bytes = Sheet("Uploaded " + tag);
        await upload.ImportLabTestsFromExcelAsync(new FormFile(new MemoryStream(bytes), 0, bytes.Length, "file", "tests.xlsx"));
        var imported = await context.ServiceDetails.Include(x => x.ServiceDetailGroup).Include(x => x.Unit).Where(x => x.Title.StartsWith("Uploaded " + tag)).OrderBy(x => x.Title).ToListAsync();
        // Ordered by title, the first row lands in its section's group with unit "mg/dl". The
        // second row, with no section or unit, lands in "Other" with unit "UNKNOWN".
        Assert.Equal([("Section " + tag, "mg/dl"), ("Other", "UNKNOWN")], imported.Select(x => (x.ServiceDetailGroup.Name, x.Unit.Name)));
        // A null file throws ArgumentException.
        await Assert.ThrowsAsync<ArgumentException>(() => upload.ImportLabTestsFromExcelAsync(null));

        // The workbook is written as LabTests.xlsx in the base directory, which is the file the
        // parameterless import is expected to read.
        await File.WriteAllBytesAsync(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LabTests.xlsx"), Sheet("From disk " + tag));
        await service.ImportLabTestsFromExcelAsync();
        // Both rows from the disk file are stored, each marked with the description
        // "import-excel".
        Assert.Equal(2, await context.ServiceDetails.CountAsync(x => x.Title.StartsWith("From disk " + tag) && x.Description == "import-excel"));
    }
}
