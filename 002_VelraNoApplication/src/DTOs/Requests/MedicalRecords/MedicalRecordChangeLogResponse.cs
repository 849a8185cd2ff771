namespace VelraNo.Application.DTOs.Requests.MedicalRecords;

public class MedicalRecordChangeLogResponse
{
}
