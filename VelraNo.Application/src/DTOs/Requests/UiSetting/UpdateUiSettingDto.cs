/*
 * Replaces one user's appearance setting and quick access links, both sent as raw strings.
 */
namespace VelraNo.Application.DTOs.Requests.UiSetting;

public class UpdateUiSettingDto
{
    public string BrowserAppearanceSetting { get; set; }
    public string QuickAccessLinks { get; set; }
    public int UserId { get; set; }
}
