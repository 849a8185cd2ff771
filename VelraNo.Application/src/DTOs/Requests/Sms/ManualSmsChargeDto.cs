/*
 * Amount of a manual SMS charge, aimed at an office or a clinic through optional ids.
 */
namespace VelraNo.Application.DTOs.Requests.Sms;

public record ManualSmsChargeDto(int Amount, int? OfficeId, int? ClinicId);
