/*
 * Declares the SMS gateway contract: a credit query plus single, list and pattern-based sends,
 * each using its own request and response models.
 */
namespace VelraNo.Application.ExternalServices.EvraFen;

public interface IEvraFenFarazSmsApiService
{
    Task<DTOs.GetCreaditModel.Response> GetCreaditAsync(DTOs.GetCreaditModel.Request request);
    Task<DTOs.SendSmsModel.Response> SendSmsAsync(DTOs.SendSmsModel.Request request);
    Task<DTOs.SendSmsListModel.Response> SendSmsListAsync(DTOs.SendSmsListModel.Request request);
    Task<DTOs.SendSmsByPatternModel.Response> SendSmsByPatternAsync(DTOs.SendSmsByPatternModel.Request request);
}
