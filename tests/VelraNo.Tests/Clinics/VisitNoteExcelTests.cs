/*
 * Builds Excel sheets in memory and feeds them to the visit-note service's Excel import, then
 * checks which note templates reach the database. A random tag makes every code unique to this
 * run, so a query on codes that end with the tag sees only this test's rows.
 */
using Microsoft.EntityFrameworkCore;
using OfficeOpenXml;
using VelraNo.Application.Contracts.Services;
using VelraNo.Domain.Entities;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// Ready visit-note texts read from an Excel sheet.
/// </summary>
[Collection("Clinics")]
public class VisitNoteExcelTests(ClinicsFixture fx)
{
    /// <summary>
    /// Writes each string array as one row of the sheet. EPPlus cells are 1-based, so row r and
    /// column c of the arrays go to cell (r + 1, c + 1). The package is returned as xlsx bytes.
    /// </summary>
    private static byte[] Sheet(params string[][] rows)
    {
        using var package = new ExcelPackage();
        var sheet = package.Workbook.Worksheets.Add("Notes");
        for (var r = 0; r < rows.Length; r++)
            for (var c = 0; c < rows[r].Length; c++)
                sheet.Cells[r + 1, c + 1].Value = rows[r][c];
        return package.GetAsByteArray();
    }

    [Fact]
    public async Task A_sheet_adds_new_codes_updates_known_ones_and_keeps_the_first_of_a_repeated_code()
    {
        // Eight hex characters from a new GUID give codes that earlier runs have not used.
        var tag = Guid.NewGuid().ToString("N")[..8];
        await fx.SaveAsync(new VisitNoteTemplate { Code = "K" + tag, Text = "old", Type = VisitNoteType.Diagnosis });
        using var scope = fx.Request(null);
        var service = scope.Get<IVisitNoteService>();

        // Row K matches the saved template and changes its text to "new". Rows N and n have the
        // same code apart from case, and the test expects only the first one to be saved. The row
        // with an empty code is expected to add nothing.
        await service.AddFromExcelVisitNoteTemplateAsync(new MemoryStream(Sheet(["Code", "Text", "Type"], ["K" + tag, "new", "Diagnosis"],
            ["N" + tag, "first", "Diagnosis"], ["n" + tag, "second", "Diagnosis"], ["", "no code", "Diagnosis"])));
        var saved = await fx.Context(scope).VisitNoteTemplates.Where(x => x.Code.EndsWith(tag)).OrderBy(x => x.Code).Select(x => new { x.Code, x.Text }).ToListAsync();
        Assert.Equal([("K" + tag, "new"), ("N" + tag, "first")], saved.Select(x => (x.Code, x.Text)));
        // A null stream is rejected with ArgumentNullException.
        await Assert.ThrowsAsync<ArgumentNullException>(() => service.AddFromExcelVisitNoteTemplateAsync(null));

        // Writes VisitNote.xlsx into the test's base directory with a Row, Code, Text header, then
        // runs the import that takes no arguments; the test expects that import to add no template
        // with this code.
        await File.WriteAllBytesAsync(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VisitNote.xlsx"), Sheet(["Row", "Code", "Text"], ["1", "D" + tag, "read only"]));
        await service.ImportVisitNoteTemplateAsync();
        Assert.False(await fx.Context(scope).VisitNoteTemplates.AnyAsync(x => x.Code == "D" + tag));
    }
}
