/*
 * Declares custom-id operations for many entity kinds, each taking a GetCustomIdObj and returning
 * an int. Most kinds have a Get/Add pair. The pairs cover patients, doctors, receptions, contacts,
 * purchase and sale factors, assistants, secretaries, rooms and reasons for reference. Materials
 * have an Add method only.
 */
using VelraNo.Application.DTOs.Requests.CustomId;

namespace VelraNo.Application.Contracts.Services
{
    public interface ICustomIdService
    {
        Task<int> GetNewPatientIdAsync(GetCustomIdObj getCustomIdObj);
        /// <summary>
        /// The only method that takes a second argument, an archive code string, besides the
        /// GetCustomIdObj.
        /// </summary>
        Task<int> AddNewPatientCustomIdAsync(GetCustomIdObj getCustomIdObj, string archiveCode);
        Task<int> GetNewDoctorIdAsync(GetCustomIdObj getCustomIdObj);
        Task<int> AddNewDoctorIdAsync(GetCustomIdObj getCustomIdObj);
        Task<int> GetNewReceptionIdAsync(GetCustomIdObj getCustomIdObj);
        Task<int> AddNewReceptionIdAsync(GetCustomIdObj getCustomIdObj);
        Task<int> GetNewContactIdAsync(GetCustomIdObj getCustomIdObj);
        Task<int> AddNewContactIdAsync(GetCustomIdObj getCustomIdObj);
        Task<int> GetNewPurchaseFactorIdAsync(GetCustomIdObj getCustomIdObj);
        Task<int> AddNewPurchaseFactorIdAsync(GetCustomIdObj getCustomIdObj);
        Task<int> GetNewSaleFactorIdAsync(GetCustomIdObj getCustomIdObj);
        Task<int> AddNewSaleFactorIdAsync(GetCustomIdObj getCustomIdObj);
        Task<int> GetNewAssistantIdAsync(GetCustomIdObj getCustomIdObj);
        Task<int> AddNewAssistantCustomIdAsync(GetCustomIdObj getCustomIdObj);
        Task<int> GetNewSecretaryIdAsync(GetCustomIdObj getCustomIdObj);
        Task<int> AddNewSecretaryCustomIdAsync(GetCustomIdObj getCustomIdObj);
        Task<int> GetNewRoomIdAsync(GetCustomIdObj getCustomIdObj);
        Task<int> AddNewRoomCustomIdAsync(GetCustomIdObj getCustomIdObj);
        Task<int> GetNewReasonForReferenceIdAsync(GetCustomIdObj getCustomIdObj);
        Task<int> AddNewReasonForReferenceCustomIdAsync(GetCustomIdObj getCustomIdObj);
        /// <summary>
        /// Has no matching Get method in this contract.
        /// </summary>
        Task<int> AddMaterialCustomIdAsync(GetCustomIdObj getCustomIdObj);
    }
}
