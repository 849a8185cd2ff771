/*
 * Immutable filter criteria; every member except the non-nullable ContractType may be left null.
 */
namespace VelraNo.Domain.Models;
public record CenterServiceDetailFilterModel
(
int? InsuranceId,
int? InsuranceContractId,
int? ServiceDetailId,
string? Title,
int? CustomCenterServiceId,
string[]? TaminSrvCodes,
string ContractType,
int? ServiceDetailGroupId
);
