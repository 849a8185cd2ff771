/*
 * Immutable value pairing a service detail id with an insurance id.
 */
namespace VelraNo.Domain.Models;
public record NotAllowedServiceModel(int ServiceDetailId, int InsuranceId);
