/*
 * Salamat UI calls: instruction aggregation, doctor and patient session lookups, a Samad code
 * lookup, order saving and online price calculation.
 */
using VelraNo.Application.DTOs.Requests.SalamatUi;
using VelraNo.Application.DTOs.Responses.SalamatUi;

namespace VelraNo.Application.Contracts.Services;

public interface ISalamatUiService
{
    /// <summary>
    /// Returns a nullable response, so callers must handle null here and in the four lookups below.
    /// Each of those four also takes an optional doctor id.
    /// </summary>
    Task<AggregationOfInstructionsResponse?> AggregationOfInstructions(
        SalamatPrimitiveInstructionDto salamatPrimitiveInstructionDto);
    Task<GetDoctorSessionResponse?> GetDoctorSessionAsync(GetDoctorSessionDto getDoctorSessionDto, int? doctorId = null);
    Task<GetDoctorSessionResponse?> GetDoctorSessionWithTwoStepAsync(GetDoctorSessionTwoStepDto getDoctorSessionTwoStepDto, int? doctorId = null);
    Task<GetPatientSessionResponse?> GetPatientSessionAsync(GetPatientSessionDto getPatientSessionDto,
        int? doctorId = null);

    Task<GetPatientSamadCodeResponse?> GetPatientSamadCodeAsync(
        GetPatientSamadCodeDto getPatientSamadCodeDto, int? doctorId = null);
    /// <summary>
    /// Unlike the lookups above, saving an order and calculating the price return non-nullable
    /// responses.
    /// </summary>
    Task<SaveSalamatOrderResponse> SaveSalamatOrderAsync(SaveSalamatOrderDto saveSalamatOrderDto);
    Task<ReceptionServicesPriceResponse> CalculateOnlinePriceAsync(
        CalculateServicesPriceDto calculateServicesPriceDto);
}
