using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// An SMS panel account of the center: its name, sender line and login; CenterSetting.DefaultSmsPanel
/// names the one the weekly schedule is sent from.
/// </summary>
public class SenderPanelSetting : BaseEntity
{
    public string Name { get; set; }
    public string Line { get; set; }
    public string UserName { get; set; }
    public string Pwd { get; set; }
    public string Domain { get; set; }
}
