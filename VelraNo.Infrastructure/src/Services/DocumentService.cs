using System.Net;
using System.Reflection;
using System.Text;
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ParaClinicReport;
using VelraNo.Application.Extensions;
using VelraNo.Application.Models;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.Common;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// Builds the files the reports hand out: Excel workbooks of report rows, and the para-clinic
/// report page. A workbook has one right-to-left sheet: the title merged across the first row
/// (left out when the title is blank), then one column per property of the row type, headed by
/// its Display name. Enums are written by their display names and dates as Jalali dates (an unset
/// date as an empty cell).
/// </summary>
public partial class DocumentService(
    ApplicationDbContext context,
    ICenterService centerService,
    IMapper mapper,
    IOptions<AppConfiguration> options) : IDocumentService, IScopedDependency
{
    public MemoryStream ExportReportToExcel<T>(ExportToExcelModel<T> model)
    {
        using var package = new ExcelPackage();
        var (sheet, columns, row) = StartSheet<T>(package, model);
        foreach (var item in model.Items ?? [])
            WriteRow(sheet, columns, row++, item);

        return Save(package);
    }

    /// <summary>
    /// Reads the query chunk by chunk, each chunk projected to TResult through the mapping
    /// profiles, so a large table is never loaded whole. A query that is not a database query
    /// (a list made queryable) is read in the same chunks.
    /// </summary>
    public async Task<MemoryStream> ExportReportToExcelAsync<TEntity, TResult>(IQueryable<TEntity> query, ExportToExcelBaseModel model, int chunkSize = 500)
    {
        using var package = new ExcelPackage();
        var (sheet, columns, row) = StartSheet<TResult>(package, model);
        for (var skip = 0; ; skip += chunkSize)
        {
            var chunk = query.Skip(skip).Take(chunkSize).ProjectTo<TResult>(mapper.ConfigurationProvider);
            var items = chunk is IAsyncEnumerable<TResult> ? await chunk.ToListAsync() : chunk.ToList();
            foreach (var item in items)
                WriteRow(sheet, columns, row++, item);
            if (items.Count < chunkSize)
                break;
        }

        return Save(package);
    }

    /// <summary>
    /// Writes the report as an HTML page into Setting.ReportFolder (the temp folder when none is
    /// set): the center's header image when includeHeader is set, the patient and reception
    /// details, the report text as written in the editor, the signature, the report link, and the
    /// center's footer image. Returns the page's content type and path; the caller reads and
    /// deletes the file.
    /// </summary>
    public (string contentType, string path) CreateParaClinicReport(CreateParaClinicReportModel input, bool includeHeader, byte[] signatureImage)
    {
        var letterhead = includeHeader
            ? context.CenterSettings.AsNoTracking().FilterCenter(centerService.GetCenterId())
                .Select(x => new { x.ParaClinicReport.HeaderFile, x.ParaClinicReport.FooterFile })
                .FirstOrDefault()
            : null;

        var html = new StringBuilder();
        html.Append("<!DOCTYPE html><html dir=\"rtl\" lang=\"fa\"><head><meta charset=\"utf-8\"><title>")
            .Append(Encode(input.PatientFullName)).Append("</title><style>")
            .Append("body{font-family:Tahoma,sans-serif;margin:16px}table.info{width:100%;border-collapse:collapse;margin-bottom:16px}")
            .Append("table.info td{border:1px solid #999;padding:4px}img.letterhead{width:100%}img.signature{max-height:120px}")
            .Append("</style></head><body>");

        if (letterhead?.HeaderFile is { Length: > 0 })
            html.Append("<img class=\"letterhead\" src=\"").Append(DataUri(letterhead.HeaderFile)).Append("\" />");

        (string Label, string Value)[] details =
        [
            ("نام بیمار", input.PatientFullName), ("سن", input.PatientAge), ("کد ملی", input.PatientNationalCode),
            ("موبایل", input.PatientMobile), ("شماره پرونده", input.PatientCustomId?.ToString()), ("بیمه", input.InsuranceName),
            ("شماره پذیرش", input.ReceptionCustomId), ("تاریخ پذیرش", input.ReceptionDate), ("علت مراجعه", input.ReasonForReference),
            ("پزشک", input.DoctorFullName), ("پزشک ارجاع دهنده", input.ExternalDoctorFullName), ("تاریخ گزارش", input.ReportDateTime)
        ];
        html.Append("<table class=\"info\">");
        foreach (var (label, value) in details.Where(x => !string.IsNullOrWhiteSpace(x.Value)))
            html.Append("<tr><td>").Append(label).Append("</td><td>").Append(Encode(value)).Append("</td></tr>");
        html.Append("</table>");

        html.Append("<div class=\"content\">").Append(input.Content).Append("</div>");

        if (signatureImage is { Length: > 0 })
            html.Append("<div><img class=\"signature\" src=\"").Append(DataUri(signatureImage)).Append("\" /></div>");
        if (!string.IsNullOrWhiteSpace(input.ReportLink))
            html.Append("<p><a href=\"").Append(Encode(input.ReportLink)).Append("\">").Append(Encode(input.ReportLink)).Append("</a></p>");
        if (letterhead?.FooterFile is { Length: > 0 })
            html.Append("<img class=\"letterhead\" src=\"").Append(DataUri(letterhead.FooterFile)).Append("\" />");
        html.Append("</body></html>");

        var folder = options.Value.Setting?.ReportFolder;
        if (string.IsNullOrWhiteSpace(folder))
            folder = Path.Combine(Path.GetTempPath(), "VelraNoReports");
        Directory.CreateDirectory(folder);
        var path = Path.Combine(folder, $"ParaClinicReport-{Guid.NewGuid():N}.html");
        File.WriteAllText(path, html.ToString(), Encoding.UTF8);

        return ("text/html", path);
    }

    private static (ExcelWorksheet Sheet, PropertyInfo[] Columns, int FirstRow) StartSheet<T>(ExcelPackage package, ExportToExcelBaseModel model)
    {
        var sheet = package.Workbook.Worksheets.Add(string.IsNullOrWhiteSpace(model.SheetName) ? "Sheet1" : model.SheetName);
        sheet.View.RightToLeft = true;
        var columns = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(x => x.CanRead && x.GetIndexParameters().Length == 0).ToArray();

        var row = 1;
        if (!string.IsNullOrWhiteSpace(model.Title) && columns.Length > 0)
        {
            var title = sheet.Cells[row, 1, row, columns.Length];
            title.Merge = true;
            title.Value = model.Title.Trim();
            title.Style.Font.Bold = true;
            title.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            row++;
        }

        for (var i = 0; i < columns.Length; i++)
        {
            var header = columns[i].GetCustomAttribute<DisplayAttribute>()?.GetName() ?? columns[i].Name;
            sheet.Cells[row, i + 1].Value = header;
            sheet.Cells[row, i + 1].Style.Font.Bold = true;
            sheet.Column(i + 1).Width = Math.Max(12, header.Length + 4);
        }

        return (sheet, columns, row + 1);
    }

    private static void WriteRow(ExcelWorksheet sheet, PropertyInfo[] columns, int row, object item)
    {
        for (var i = 0; i < columns.Length; i++)
            sheet.Cells[row, i + 1].Value = columns[i].GetValue(item) switch
            {
                Enum value => value.GetDisplayName(),
                DateTime value => value == default ? null : value.ToJalaliDate(),
                var value => value
            };
    }

    private static MemoryStream Save(ExcelPackage package)
    {
        var stream = new MemoryStream();
        package.SaveAs(stream);
        // Rewound so the caller reads the workbook from the beginning.
        stream.Position = 0;
        return stream;
    }

    private static string Encode(string text) => WebUtility.HtmlEncode(text ?? "");

    private static string DataUri(byte[] image)
    {
        var type = image switch
        {
            [0xFF, 0xD8, ..] => "image/jpeg",
            [0x47, 0x49, 0x46, ..] => "image/gif",
            [0x42, 0x4D, ..] => "image/bmp",
            _ => "image/png"
        };
        return $"data:{type};base64,{Convert.ToBase64String(image)}";
    }
}
