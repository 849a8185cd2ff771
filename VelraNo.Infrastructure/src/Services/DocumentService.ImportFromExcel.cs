using System.Reflection;
using OfficeOpenXml;

namespace VelraNo.Infrastructure.Services;

public partial class DocumentService
{
    /// <summary>
    /// Reads the first worksheet into one T per row: row 1 holds the headers, each named after a
    /// property of T (case ignored); reading stops at the first row whose first cell is empty.
    /// Headers that name no property are skipped, and empty cells leave the property unset.
    /// </summary>
    public static List<T> ImportFromExcel<T>(Stream stream) where T : new()
    {
        using var package = new ExcelPackage(stream);
        var worksheet = package.Workbook.Worksheets.FirstOrDefault();
        var items = new List<T>();
        if (worksheet?.Dimension is null)
            return items;

        var columns = new Dictionary<int, PropertyInfo>();
        for (var col = 1; col <= worksheet.Dimension.End.Column; col++)
        {
            var property = typeof(T).GetProperty(worksheet.Cells[1, col].Text.Trim(),
                BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (property is { CanWrite: true })
                columns[col] = property;
        }

        for (var row = 2; worksheet.Cells[row, 1].Value != null; row++)
        {
            var item = new T();
            foreach (var (col, property) in columns)
            {
                var text = worksheet.Cells[row, col].Text?.Trim();
                if (string.IsNullOrEmpty(text))
                    continue;

                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                property.SetValue(item, type.IsEnum ? Enum.Parse(type, text, true) : Convert.ChangeType(text, type));
            }

            items.Add(item);
        }

        return items;
    }
}
