namespace VelraNo.Application.DTOs.Responses.UiSetting;

public class GetUiSettingResponse
{
    public string BrowserAppearanceSetting { get; set; }
}
