/*
 * Returns only the Id given to a saved scheduled SMS.
 */
namespace VelraNo.Application.DTOs.Requests.Sms;

public record SavedScheduledSsmsResponse(int Id);
