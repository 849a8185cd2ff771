/*
 * Declares reception approval from a medical record request and retrieval of the change logs for
 * one reception id.
 */
using VelraNo.Application.DTOs.Requests.MedicalRecords;

namespace VelraNo.Application.Contracts.Services;

public interface IMedicalRecordService
{
	Task ApproveReceptionAsync(ApprovedReceptionByMedicalReportDto request);
	Task<IEnumerable<MedicalRecordChangeLogResponse>> GetChangeLogsAsync(int receptionId);
}
