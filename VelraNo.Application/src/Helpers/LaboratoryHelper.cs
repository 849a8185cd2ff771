using VelraNo.Application.Extensions;

namespace VelraNo.Application.Helpers;

/// <summary>
/// The statuses of a laboratory test and of a laboratory reception, each with its display name
/// and the color the lists show it in.
/// </summary>
public static class LaboratoryHelper
{
    public class LabTestStatusModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Color { get; set; }
    }

    /// <summary>
    /// One entry per LabTestStatus value, in the enum's order.
    /// </summary>
    public static IReadOnlyCollection<LabTestStatusModel> LabTesStatus { get; } =
    [
        Model(LabTestStatus.PendingSampling, "#9e9e9e"),
        Model(LabTestStatus.Sampled, "#2196f3"),
        Model(LabTestStatus.Answered, "#ff9800"),
        Model(LabTestStatus.DepartmentHeadConfirmation, "#8bc34a"),
        Model(LabTestStatus.LabHeadConfirmation, "#4caf50"),
        Model(LabTestStatus.ReadyForPrint, "#009688"),
        Model(LabTestStatus.Canceled, "#f44336"),
        Model(LabTestStatus.RepeatRequired, "#9c27b0")
    ];

    /// <summary>
    /// One entry per ReceptionStatus value, in the enum's order.
    /// </summary>
    public static IReadOnlyCollection<LabTestStatusModel> ReceptionStaus { get; } =
    [
        Model(ReceptionStatus.NotStarted, "#9e9e9e"),
        Model(ReceptionStatus.InProcess, "#ff9800"),
        Model(ReceptionStatus.Completed, "#4caf50"),
        Model(ReceptionStatus.Printed, "#009688")
    ];

    /// <summary>
    /// The color of a test's status; null when the test has no status.
    /// </summary>
    public static string GetLabTestColor(LabTestStatus? status)
    {
        return status is null ? null : LabTesStatus.FirstOrDefault(x => x.Id == (int)status.Value)?.Color;
    }

    private static LabTestStatusModel Model(Enum status, string color)
    {
        return new LabTestStatusModel { Id = Convert.ToInt32(status), Name = status.GetDisplayName(), Color = color };
    }
}
