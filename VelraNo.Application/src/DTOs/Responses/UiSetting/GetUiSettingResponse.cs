/*
 * The user's saved browser appearance and quick access links, both as strings.
 */
namespace VelraNo.Application.DTOs.Responses.UiSetting;

public class GetUiSettingResponse
{
    public string BrowserAppearanceSetting { get; set; }
    public string QuickAccessLinks { get; set; }
}
