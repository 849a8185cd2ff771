/*
 * Declares data access for receptions: single-record lookups by id, custom id, short URL or user,
 * existence and unpaid-balance checks, field-level updates, and composable query builders. Most
 * lookups and every field-level update take a BaseCenterDto beside the id. Overloads differ in
 * nullability, so callers must check which variant they use.
 */
using System.Linq.Expressions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Models;
using VelraNo.Services.Dto.Requests;


namespace VelraNo.Domain.Repository;

public interface IReceptionRepository
{
    /// <summary>
    /// Synchronous and returns no Task, unlike the Update methods; IUnitOfWork exposes the separate
    /// SaveChangesAsync.
    /// </summary>
    void Add(Reception item);
    /// <summary>
    /// The flag chooses whether done-service users are loaded with the reception.
    /// </summary>
    Task<Reception?> GetReceptionAsync(int receptionId, bool loadDoneServiceUsers);
    Task<Reception?> GetWithoutDetail(int receptionId);
    Task<List<int>> GetByAttendanceIdAsync(int attendanceId);
    Task<bool> IsReceptionExistAtSpecificDate(BaseCenterDto centerInfo, int patientId, DateTime createDate);
    Task<bool> ExistsUnpaidBalanceForUserAsync(int userId);
    Task<Reception?> GetWithDetailsAsync(int receptionId, BaseCenterDto centerInfo);
    Task<Reception?> GetWithAccountAndDoneServiceAsync(int receptionId, BaseCenterDto centerInfo);
    Task<Reception?> FindById(int id);
    Task<List<Reception>> GetUnvisitedReceptionsAsync(int[] receptionIds, BaseCenterDto centerInfo);
    Task<bool> IsExist(int receptionId);
    Task<Reception?> GetByCustomIdAndClinicId(int customId, int clinicId);
    Task<Reception?> GetByCustomIdAndOfficeId(int customId, int? officeId);
    /// <summary>
    /// This overload returns a non-nullable Reception, while the user-id overload returns a
    /// nullable list.
    /// </summary>
    Task<Reception> GetPatientReceptions(string shortUrl);
    Task<List<Reception>?> GetPatientReceptions(int userId);
    Task<Reception?> GetWithReceptionPayment(int id, int patientId, BaseCenterDto centerInfo);
    /// <summary>
    /// Returns IQueryable, so callers can add filters or projections before the query executes.
    /// </summary>
    IQueryable<Reception> GetQueryWithUser(BaseCenterDto centerInfo);
    IQueryable<Reception> GetQueryById(int id, BaseCenterDto centerInfo);

    Task<Reception?> GetById(int id, BaseCenterDto centerInfo);
    Task<Reception?> GetWithDoneServiceUser(int id);
    Task<Reception?> GetWithDoneServiceUser(int id, BaseCenterDto centerInfo);
    Task<bool> IsExistByBaseCenter(int id, BaseCenterDto centerInfo);
    Task Update(ReceptionUpdateModel receptionUpdateModel);
    /// <summary>
    /// Unlike the overload that also takes a patient id, this one returns a non-nullable Reception.
    /// </summary>
    Task<Reception> GetWithReceptionPayment(int receptionId, BaseCenterDto centerInfo);
    Task UpdateComment(int receptionId, string comment, BaseCenterDto centerInfo);
    Task UpdateReceptionDate(int receptionId, DateTime receptionDate, BaseCenterDto centerInfo);
    Task UpdateDitasPatient(int receptionId, string ditasCompositionId, string ditasPatientId, BaseCenterDto centerInfo);
    Task UpdatePrintCount(int receptionId, int count, BaseCenterDto centerInfo);
    Task<bool> IsExistByUniqueId(string uniqueId);
    /// <summary>
    /// centerInfo is nullable here, unlike the other center-taking methods.
    /// </summary>
    Task<List<TreatmentPeriodTimeModel>?> GetTreatmentPeriodTime(int patientId,
        List<int> treatmentPeriodTimes,
        BaseCenterDto? centerInfo);
    Task<ShiftTime> GetShiftTimeAsync(int receptionId);
    Task<VelraNo.Domain.Entities.Departments.Department> GetDepartmentAsync(int receptionId);
    Task<bool> GetIsSecondaryByAssistantAsync(int receptionId, int assistantId);
}
