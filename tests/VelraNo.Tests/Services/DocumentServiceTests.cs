/*
 * Exercises the Excel and HTML output of IDocumentService. Row supplies the columns: a Display
 * name is used as the header where one is present, otherwise the property name, and an enum cell
 * shows its value's Display name. One test exports an in-memory list through the scoped service
 * and reads the EPPlus package back. Another builds DocumentService directly, with an AutoMapper
 * map from Entity to Row, and exports a queryable in chunks. The third writes a para-clinic report
 * to an html file and inspects its text.
 */
using System.ComponentModel.DataAnnotations;
using AutoMapper;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using OfficeOpenXml;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.ParaClinicReport;
using VelraNo.Application.Models;
using VelraNo.Infrastructure.Services;
using VelraNo.Shared.Common;

namespace VelraNo.Tests.Services;

public class DocumentServiceTests(WebApplicationFactory<Program> factory) : IClassFixture<WebApplicationFactory<Program>>
{
    /// <summary>
    /// The Display name on Cash is what the enum cell must show, instead of the member name.
    /// </summary>
    public enum Kind { [Display(Name = "نقدی")] Cash }

    public class Row
    {
        [Display(Name = "نام")] public string Name { get; set; }
        [Display(Name = "مبلغ")] public long Amount { get; set; }
        /// <summary>
        /// Kind and Date have no Display attribute, so their headers are expected to be the bare
        /// property names.
        /// </summary>
        public Kind Kind { get; set; }
        public DateTime Date { get; set; }
    }

    public class Entity { public string Name { get; set; } public long Amount { get; set; } }

    private IDocumentService Service(IServiceScope scope) => scope.ServiceProvider.GetRequiredService<IDocumentService>();

    [Fact]
    public void The_export_has_the_title_the_display_headers_and_a_row_per_item()
    {
        using var scope = factory.Services.CreateScope();
        using var stream = Service(scope).ExportReportToExcel(new ExportToExcelModel<Row>
        {
            SheetName = "Patients", Title = "لیست",
            Items = [new Row { Name = "Sara", Amount = 1200, Kind = Kind.Cash, Date = new DateTime(2024, 3, 20) }]
        });

        using var package = new ExcelPackage(stream);
        var sheet = package.Workbook.Worksheets["Patients"];
        // The title sits in a merged cell in row 1, which pushes the headers to row 2 and the data
        // to row 3.
        Assert.True(sheet.Cells[1, 1].Merge);
        Assert.Equal(["لیست", "نام", "مبلغ", "Kind", "Date"], [sheet.Cells[1, 1].Text, sheet.Cells[2, 1].Text, sheet.Cells[2, 2].Text, sheet.Cells[2, 3].Text, sheet.Cells[2, 4].Text]);
        // The date 2024-03-20 is written in the Persian calendar as 1403/01/01. The amount appears
        // as plain 1200, without grouping.
        Assert.Equal(["Sara", "1200", "نقدی", "1403/01/01"], [sheet.Cells[3, 1].Text, sheet.Cells[3, 2].Text, sheet.Cells[3, 3].Text, sheet.Cells[3, 4].Text]);
        // One item gives exactly one data row, so row 4 stays empty.
        Assert.Null(sheet.Cells[4, 1].Value);
    }

    [Fact]
    public async Task The_query_export_reads_every_chunk_and_maps_each_row()
    {
        var mapper = new MapperConfiguration(cfg => cfg.CreateMap<Entity, Row>()).CreateMapper();
        // Only the mapper and the configuration are real here; the first two dependencies are
        // passed as null.
        var service = new DocumentService(null, null, mapper, Options.Create(new AppConfiguration()));
        var rows = Enumerable.Range(1, 5).Select(i => new Entity { Name = $"r{i}", Amount = i }).AsQueryable();

        // With five rows and a chunk size of 2, the source is read in chunks of 2, 2 and 1, so the
        // final short chunk must still be written.
        using var stream = await service.ExportReportToExcelAsync<Entity, Row>(rows, new ExportToExcelBaseModel { SheetName = "S" }, chunkSize: 2);

        using var package = new ExcelPackage(stream);
        var sheet = package.Workbook.Worksheets["S"];
        // No Title is set, so the header lands in row 1 and the data starts at row 2, one row
        // higher than in the first test.
        Assert.Equal("نام", sheet.Cells[1, 1].Text);
        // Rows 2 to 6 hold r1 to r5 in source order, which shows no chunk was lost, repeated or
        // reordered; row 7 is empty.
        Assert.Equal(["r1", "r2", "r3", "r4", "r5"], Enumerable.Range(2, 5).Select(r => sheet.Cells[r, 1].Text));
        Assert.Null(sheet.Cells[7, 1].Value);
    }

    [Fact]
    public void The_para_clinic_report_is_an_html_page_with_the_details_the_text_and_the_signature()
    {
        using var scope = factory.Services.CreateScope();
        // The call returns a content type and the path of a file it wrote; the test reads that
        // file and deletes it itself.
        var (contentType, path) = Service(scope).CreateParaClinicReport(new CreateParaClinicReportModel
        {
            PatientFullName = "Sara <Ahmadi>", ExternalDoctorFullName = " ", Content = "<p>normal study</p>"
        }, includeHeader: false, signatureImage: [0xFF, 0xD8, 1]);

        var html = File.ReadAllText(path);
        File.Delete(path);
        Assert.Equal("text/html", contentType);
        // The patient name appears HTML-encoded in its table row, while Content appears below as
        // raw markup.
        Assert.Contains("<td>نام بیمار</td><td>Sara &lt;Ahmadi&gt;</td>", html);
        // A whitespace-only referring doctor drops that label from the page entirely.
        Assert.DoesNotContain("پزشک ارجاع دهنده", html);
        Assert.Contains("<p>normal study</p>", html);
        // The bytes FF D8 01 encode in base64 as /9gB, embedded here as a JPEG data URI.
        Assert.Contains("data:image/jpeg;base64,/9gB", html);
    }
}
