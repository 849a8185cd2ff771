/*
 * Declares starting a payment through a PC POS device and testing a device's connection by its id.
 */
using VelraNo.Application.DTOs.Requests.PcPos;
using VelraNo.Application.DTOs.Responses.PcPos;

namespace VelraNo.Application.Contracts.Services;

public interface IPcPosService
{
    Task<PcPosCreatePaymentResponse> CreatePaymentAsync(CreatePcPosPaymentRequestDto request);
    
    Task<bool> TestConnectionAsync(int pcPosId);
}
