namespace VelraNo.Application.DTOs.Responses.DoctorSetting;

public class DoctorSettingForResponse
{
}
