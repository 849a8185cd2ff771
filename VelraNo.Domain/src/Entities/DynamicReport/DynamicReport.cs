using VelraNo.Domain.Common;
using VelraNo.Shared;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities.DynamicReport;

/// <summary>
/// A report layout made of head columns, each of which may nest child columns.
/// </summary>
public class DynamicReport : BaseCenterEntity
{
    [MaxLength(700)]
    public string Title { get; set; }

    public AppEnums.DynamicReportType ReportType { get; set; }

    public List<DynamicReportHeadColumn> Columns { get; set; } = new();
}

/// <summary>
/// Head column of a report; Width is validated to 0–600.
/// </summary>
public class DynamicReportHeadColumn
{
    public int Id { get; set; }
    public AppEnums.DynamicReportHeadColumnType ColumnType { get; set; }

    [MaxLength(100)]
    public string Text { get; set; }

    [Range(0, 600)]
    public int Width { get; set; }

    [MaxLength(100)]
    public string BackgroundColor { get; set; }

    [MaxLength(100)]
    public string Color { get; set; }

    /// <summary>
    /// Throws if Children is set to null, since it is not null-checked here.
    /// </summary>
    public bool HasChildren => Children.Any();

    public List<DynamicReportChildColumn> Children { get; set; } = [];
}

/// <summary>
/// Child columns nest recursively, so deep trees are possible with no depth limit.
/// </summary>
public class DynamicReportChildColumn
{
    public int Id { get; set; }

    public AppEnums.DynamicReportChildColumnType ColumnType { get; set; }

    [Range(0, 600)]
    public int Width { get; set; }

    [MaxLength(100)]
    public string BackgroundColor { get; set; }

    [MaxLength(100)]
    public string Color { get; set; }

    public List<DynamicReportChildColumn> Children { get; set; } = [];
}

/// <summary>
/// Saved settings for a report, limited to the given doctors.
/// </summary>
public class DynamicReportSetting : BaseCenterEntity
{
    [MaxLength(400)]
    public string Title { get; set; }

    [MaxLength(400)]
    public string ReportTitle { get; set; }

    /// <summary>
    /// No initialiser, so this array is null until assigned.
    /// </summary>
    public int[] DoctorIds { get; set; }

    public AppEnums.DynamicReportType ReportType { get; set; }

    public List<DynamicReportSettingDataHeadType> Columns { get; set; } = new();

    /// <summary>
    /// The text printed below the yearly and monthly reports (ReportTitle is printed above them), which of their sections
    /// are hidden and the rows the user writes in; their computed head cells are the children of Columns.
    /// </summary>
    public string Footer { get; set; }
    public bool HideCosts { get; set; }
    public bool HideIncomes { get; set; }
    public bool HideRemaining { get; set; }
    public List<DynamicReportAdditionalRow> Additional_Rows { get; set; } = new();
}

/// <summary>
/// A row of cells the user writes in for one section of one report type; shown as it stands.
/// </summary>
public class DynamicReportAdditionalRow
{
    public string Type { get; set; }
    public DynamicReportSection Section { get; set; }
    public List<VelraNo.Application.DTOs.Requests.DynamicReport.DynamicReportRowResponse> Cells { get; set; } = new();
}

/// <summary>
/// A head column in saved settings with the values selected for it.
/// </summary>
public class DynamicReportSettingDataHeadType
{
    public int Id { get; set; }

    public AppEnums.DynamicReportHeadColumnType ColumnType { get; set; }

    [MaxLength(400)]
    public string Text { get; set; }

    public int[] Values { get; set; }

    /// <summary>
    /// Null-safe: a null Children counts as having no children.
    /// </summary>
    public bool HasChildren => Children?.Any() == true;

    public List<DynamicReportSettingDataChildType> Children { get; set; } = new();
}

/// <summary>
/// Child setting column; Text has no length limit, unlike the head column.
/// </summary>
public class DynamicReportSettingDataChildType
{
    public int Id { get; set; }

    public AppEnums.DynamicReportChildColumnType ColumnType { get; set; }

    public string Text { get; set; }

    public int[] Values { get; set; }

    public bool HasChildren => Children?.Any() == true;

    public List<DynamicReportSettingDataChildType> Children { get; set; } = new();

    /// <summary>
    /// As a computed head cell: the figure it shows, whether it is switched off and its section.
    /// </summary>
    public CalculationType CalculationType { get; set; }
    public bool? Disable { get; set; }
    public DynamicReportSection? Section { get; set; }
}

/// <summary>
/// Which figure a computed head cell of a yearly or monthly dynamic report shows.
/// </summary>
public enum CalculationType
{
    Services = 1,
    Laboratory = 2,
    Radiology = 3,
    Dentistry = 4,
    Medicines = 5,
    SecondLevelDocState = 6,
    Costs = 7,
    Discounts = 8,
    TotalDocInput = 9,
    NonCostInput = 10,
    TotalPatientCount = 11,
    TotalAbsencePatientCount = 12,
    PatientCountWithoutDependency = 13,
    PatientCountWithDependency = 14,
    SpecialServices = 15,
    Package = 16,
    DeductedPackage = 17,
    Selective = 18,
    DoctorTax = 19
}

/// <summary>
/// The part of a dynamic report a row or head cell belongs to.
/// </summary>
public enum DynamicReportSection
{
    Matters = 1,
    Income = 2,
    Remaining = 3
}
