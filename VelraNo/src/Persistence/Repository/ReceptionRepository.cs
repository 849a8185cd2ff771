/*
 * Reads and changes Reception rows through one Entity Framework context that is handed in from
 * outside. Lookup methods load a reception by Id, custom id, unique id, patient or attendance,
 * with a different set of related data for each use. Most of them also pass the query through
 * FilterCenter with the caller's center info. The write methods only stage inserts or change
 * fields on tracked entities and never call SaveChanges, so the caller must save the shared
 * context afterwards for any change to be stored.
 */
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Accounting;
using VelraNo.Domain.Models;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VelraNo.Services.Dto.Requests;
using VelraNo.Domain.Entities.Departments;

namespace VelraNo.Persistence.Repository
{
    /// <summary>
    /// Every method works on the same context, so anything loaded with tracking stays attached
    /// until the context is saved or disposed.
    /// </summary>
    public class ReceptionRepository : IReceptionRepository
    {
        /// <summary>
        /// Supplied by the constructor and kept for the repository's whole life. Adds and field
        /// changes made here wait in this context until the caller saves it.
        /// </summary>
        private ApplicationDbContext _context;

        public ReceptionRepository(ApplicationDbContext context)
        {
            _context = context;
        }

        public void Add(Reception item)
        {
            // This only marks the entity as Added in the context; no row is written until
            // SaveChanges runs.
            _context.Receptions.Add(item);
        }

        /// <summary>
        /// The fixed includes load the reception's assistants, payments, prescriptions, accounting
        /// documents, and the doctor's and patient's users. The result is tracked, so the caller
        /// can change it and then save.
        /// </summary>
        public async Task<Reception?> GetReceptionAsync(int receptionId, bool loadDoneServiceUsers)
        {
            // AsSplitQuery makes EF send one SQL query per included collection instead of one wide
            // join that repeats the reception row for each child.
            IQueryable<Reception> query = _context.Receptions
                .Include(x => x.ReceptionAssistantSelected)
                .Include(x => x.SharedFolder)
                .Include(x => x.InsuranceContract)
                .Include(x => x.ReceptionPayments)
                .Include(x => x.Reagent)
                .Include(x => x.Clinic)
                .Include(x => x.Office)
                .Include(x => x.Doctor.User)
                .Include(x => x.Patient.User)
                .Include(x => x.PrescribedDrugs)
                .Include(x => x.PrescribedLaboratories)
                .Include(x => x.Room)
                .Include(x => x.AccountDocuments)
                .Include(x => x.Creator)
                .Include(x => x.Department)
                .AsSplitQuery();

            // Done services and their users are joined only on request, because loading them adds
            // more round trips to the query.
            if (loadDoneServiceUsers)
            {
                query = query.Include(x => x.DoneServices).ThenInclude(x => x.DoneServiceUsers);
            }

            return await query.FirstOrDefaultAsync(x => x.Id == receptionId);
        }

        public async Task<Reception?> GetWithoutDetail(int receptionId)
        {
            // SingleOrDefaultAsync throws if more than one row matches. AsNoTracking hands back a
            // detached copy, so edits to it are not saved.
            return await _context.Receptions.AsNoTracking().SingleOrDefaultAsync(x => x.Id == receptionId);
        }

        /// <summary>
        /// Counts only receptions that need approval and have no approver yet. CreateDate.Date has
        /// a zero time, so createDate must be a plain date: passing 10:30 on a given day never
        /// matches, while midnight of that day does.
        /// </summary>
        public async Task<bool> IsReceptionExistAtSpecificDate(BaseCenterDto centerInfo, int patientId, DateTime createDate)
        {
            return await _context.Receptions
                .FilterCenter(centerInfo)
                .AnyAsync(x => x.PatientId == patientId
                        && x.CreateDate.Date == createDate && x.NeedApproval
                        && x.ApproverId == null);
        }

        public async Task<bool> ExistsUnpaidBalanceForUserAsync(int userId)
        {
            // True when the user's patient has at least one reception that is not deleted and has
            // a Balance above zero. A Balance of 0 or below does not count.
            return await _context.Receptions.AnyAsync(x => x.Patient.UserId == userId
                                                && !x.IsDelete && x.Balance > 0);
        }

        public async Task<Reception?> GetWithDetailsAsync(int receptionId, BaseCenterDto centerInfo)
        {
            // Loads done services with their used materials and service details, plus rental
            // devices, for the reception within the caller's center.
            var query = _context.Receptions
                .FilterCenter(centerInfo)
                .Include(x => x.DoneServices).ThenInclude(x => x.UsedMaterials)
                .Include(x => x.DoneServices)
                .ThenInclude(x => x.CenterServiceDetail).ThenInclude(x => x.ServiceDetail)
                .Include(x => x.RentalDevices)
                .AsSplitQuery();

            return await query.FirstOrDefaultAsync(x => x.Id == receptionId);
        }

        public async Task<Reception?> GetWithAccountAndDoneServiceAsync(int receptionId, BaseCenterDto centerInfo)
        {
            // FilterCenter is applied after the includes here; the Include calls only shape what
            // is loaded and do not filter rows.
            var query = _context.Receptions.Include(x => x.AccountDocuments)
                .Include(x => x.DoneServices)
                .ThenInclude(x => x.DoneServiceUsers).FilterCenter(centerInfo)
                .AsSplitQuery();

            return await query.FirstOrDefaultAsync(x => x.Id == receptionId);
        }

        public async Task<Reception?> FindById(int id)
        {
            // FindAsync first looks in the context's tracked entities and goes to the database
            // only on a miss. It applies no center filter and no includes.
            return await _context.Receptions.FindAsync(id);
        }

        /// <summary>
        /// Returns only receptions in receptionIds that are not visited and not deleted. Ids that
        /// fail these tests are left out quietly, and an empty array gives an empty list.
        /// </summary>
        public async Task<List<Reception>> GetUnvisitedReceptionsAsync(int[] receptionIds, BaseCenterDto centerInfo)
        {
            var query = _context.Receptions
                .Include(x => x.DoneServices).ThenInclude(x => x.Steps)
                .Include(x => x.Galleries)
                .Include(x => x.Patient).ThenInclude(x => x.User)
                .Include(x => x.PrescribedLaboratories)
                .Include(x => x.PrescribedDrugs)
                .Include(x => x.Doctor).ThenInclude(x => x.User)
                .Include(x => x.Galleries)
                .Include(x => x.DoneServices).ThenInclude(x => x.DoneServiceUsers)
                .FilterCenter(centerInfo)
                .AsSplitQuery()
                .Where(x => !x.IsVisited && receptionIds.Contains(x.Id) && !x.IsDelete);

            return await query.ToListAsync();
        }

        public async Task<bool> IsExist(int receptionId)
        {
            // Checks every reception regardless of center or IsDelete.
            return await _context.Receptions.AsNoTracking().AnyAsync(x => x.Id == receptionId);
        }

        public async Task<Reception?> GetByCustomIdAndClinicId(int customId, int clinicId)
        {
            return await _context.Receptions.FirstOrDefaultAsync(x => x.CustomId == customId && x.ClinicId == clinicId);
        }

        /// <summary>
        /// officeId is nullable, so passing null matches receptions that have no office under EF
        /// Core's null comparison.
        /// </summary>
        public async Task<Reception?> GetByCustomIdAndOfficeId(int customId, int? officeId)
        {
            return await _context.Receptions.FirstOrDefaultAsync(x => x.CustomId == customId && x.OfficeId == officeId);
        }

        public async Task<Reception?> GetPatientReceptions(string shortUrl)
        {
            // Looks up by UniqueId, which is passed in as shortUrl. No center filter is applied,
            // so the value alone selects the reception.
            var query = _context.Receptions
                .Include(x => x.Office)
                .Include(x => x.Clinic)
                .Include(x => x.Patient)
                .Include(x => x.Patient.User)
                .Include(x => x.Doctor)
                .Include(x => x.Doctor.User)
                .Include(x => x.PrescribedLaboratories)
                .Include(x => x.PrescribedDrugs)
                .AsSplitQuery();

            return await query.FirstOrDefaultAsync(x => x.UniqueId == shortUrl);
        }

        public async Task<List<Reception>> GetPatientReceptions(int userId)
        {
            // Returns all of the user's receptions, deleted ones included, as untracked objects.
            return await _context.Receptions.Include(x => x.Office)
                .Include(x => x.Clinic)
                .Include(x => x.Insurance)
                .Include(x => x.Doctor.User).Where(x => x.Patient.UserId == userId).AsNoTracking()
                .ToListAsync();
        }

        public async Task<Reception?> GetWithReceptionPayment(int id, int patientId, BaseCenterDto centerInfo)
        {
            // Needs both the Id and the PatientId to match, so a reception that belongs to another
            // patient gives null.
            return await _context.Receptions
                .Include(x => x.ReceptionPayments).FilterCenter(centerInfo)
                .FirstOrDefaultAsync(x => x.Id == id && x.PatientId == patientId);
        }

        /// <summary>
        /// Returns a query that has not run yet. The caller can add filters or paging before
        /// running it, and the entities it loads are tracked.
        /// </summary>
        public IQueryable<Reception> GetQueryWithUser(BaseCenterDto centerInfo)
        {
            return _context.Receptions
                .Include(x => x.Patient).ThenInclude(x => x.User)
                .FilterCenter(centerInfo)
                .Where(x => !x.IsDelete);
        }

        public IQueryable<Reception> GetQueryById(int id, BaseCenterDto centerInfo)
        {
            // Untracked and not run yet, so the caller can project from it, for example with
            // Select, before it executes.
            return _context.Receptions.AsNoTracking()
                .FilterCenter(centerInfo)
                .Where(x => x.Id == id);
        }

        public async Task<Reception?> GetById(int id, BaseCenterDto centerInfo)
        {
            return await _context.Receptions.FilterCenter(centerInfo)
                .FirstOrDefaultAsync(x => x.Id == id);
        }

        public async Task<Reception?> GetWithDoneServiceUser(int id)
        {
            // Unlike the overload below, this one applies no center filter and returns an
            // untracked graph.
            return await _context.Receptions.AsNoTracking()
                .Include(x => x.DoneServices)
                .ThenInclude(x => x.DoneServiceUsers)
                .FirstOrDefaultAsync(x => x.Id == id);
        }

        public async Task<Reception?> GetWithDoneServiceUser(int id, BaseCenterDto centerInfo)
        {
            return await _context.Receptions
                .Include(x => x.DoneServices)
                .ThenInclude(x => x.DoneServiceUsers)
                .FilterCenter(centerInfo)
                .FirstOrDefaultAsync(x => x.Id == id);
        }

        public async Task<bool> IsExistByBaseCenter(int id, BaseCenterDto centerInfo)
        {
            return await _context.Receptions.FilterCenter(centerInfo).AnyAsync(x => x.Id == id);
        }

        /// <summary>
        /// Loads the reception with its selected assistants so the mapping can change them. Nothing
        /// is saved here; the caller must save the context. (The reception's status is not copied to
        /// its done services and galleries: a done service holds a lab-test status of its own and a
        /// gallery holds none.)
        /// </summary>
        public async Task Update(ReceptionUpdateModel receptionUpdateModel)
        {
            // The assistant collection is loaded so that the mapping's changes to it are seen by
            // change tracking.
            var reception = await _context.Receptions.Include(r => r.ReceptionAssistantSelected)
                .FirstOrDefaultAsync(r => r.Id == receptionUpdateModel.ReceptionId);
            reception.MapReceptionUpdateModel(receptionUpdateModel);
        }

        public async Task<Reception?> GetWithReceptionPayment(int receptionId, BaseCenterDto centerInfo)
        {
            return await _context.Receptions
                .Include(x => x.ReceptionPayments).FilterCenter(centerInfo)
                .FirstOrDefaultAsync(x => x.Id == receptionId);
        }

        /// <summary>
        /// Both values are set on the tracked entity. CommentTime uses the server's local time from
        /// DateTime.Now.
        /// </summary>
        public async Task UpdateComment(int receptionId, string comment, BaseCenterDto centerInfo)
        {
            var reception = await _context.Receptions.FilterCenter(centerInfo)
                .FirstOrDefaultAsync(r => r.Id == receptionId);
            reception.Comment = comment;
            reception.CommentTime = DateTime.Now;
        }

        public async Task UpdateReceptionDate(int receptionId, DateTime receptionDate, BaseCenterDto centerInfo)
        {
            // Changes only ReceptionDate on the tracked reception and stores nothing until the
            // caller saves.
            var reception = await _context.Receptions.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == receptionId);
            reception.ReceptionDate = receptionDate;
        }

        /// <summary>
        /// Stores both external identifiers on the tracked reception and leaves saving to the
        /// caller.
        /// </summary>
        public async Task UpdateDitasPatient(int receptionId, string ditasCompositionId, string ditasPatientId, BaseCenterDto centerInfo)
        {
            var reception = await _context.Receptions.FilterCenter(centerInfo)
                .FirstOrDefaultAsync(r => r.Id == receptionId);
            reception.DitasCompositionId = ditasCompositionId;
            reception.DitasPatientId = ditasPatientId;
        }

        /// <summary>
        /// Overwrites PrintCount with the given count rather than adding to it.
        /// </summary>
        public async Task UpdatePrintCount(int receptionId, int count, BaseCenterDto centerInfo)
        {
            var reception = await _context.Receptions.FilterCenter(centerInfo)
                .FirstOrDefaultAsync(r => r.Id == receptionId);
            reception.PrintCount = count;
        }

        public async Task<bool> IsExistByUniqueId(string uniqueId)
        {
            // Looks in every center, so it can test whether a UniqueId is already taken anywhere.
            return await _context.Receptions.AnyAsync(x => x.UniqueId == uniqueId);
        }

        /// <summary>
        /// Builds one TreatmentPeriodTimeModel for each of the patient's receptions whose QueueId
        /// is in treatmentPeriodTimes. An empty list gives no rows.
        /// </summary>
        public async Task<List<TreatmentPeriodTimeModel>> GetTreatmentPeriodTime(int patientId,
            List<int> treatmentPeriodTimes, BaseCenterDto centerInfo)
        {
            return await _context.Receptions
                .FilterCenter(centerInfo)
                .Where(x => x.QueueId != null && x.PatientId == patientId &&
                            treatmentPeriodTimes.Contains(x.QueueId.Value))
                .Select(x => new TreatmentPeriodTimeModel(
                    x.Patient.User.FirstName + " " + x.Patient.User.LastName,
                    x.Patient.User.NationalCode,
                    x.Paid,
                    x.DoneServices.Select(d => new DoneServiceModel(d.CenterServiceDetail.ServiceDetail.Title,
                        d.ServiceCost, d.Discount,
                        d.CenterDiscount, d.ServiceDiscount, d.InsuranceContractDiscount,
                        d.SupplementInsuranceContractDiscount, d.SupplementInsuranceShareAmount,
                        d.InsuranceShareAmount, d.PatientShare, d.Count, d.Comment,
                        d.Reception.ReceptionDate)).ToList()))
                .ToListAsync();
        }

        /// <summary>
        /// Matches doneServiceId against the reception's Id and returns only that reception's
        /// Department, or null if there is no such reception.
        /// </summary>
        public async Task<Department?> GetDepartmentAsync(int doneServiceId)
        {
            return await _context.Receptions
                .Where(x => x.Id == doneServiceId)
                .Select(x => x.Department)
                .FirstOrDefaultAsync();
        }
        
        /// <summary>
        /// Same lookup as GetDepartmentAsync, but it selects the reception's ShiftTime.
        /// </summary>
        public async Task<ShiftTime?> GetShiftTimeAsync(int doneServiceId)
        {
            return await _context.Receptions
                .Where(x => x.Id == doneServiceId)
                .Select(x => x.ShiftTime)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// True only when the reception exists and one of its selected assistants has this
        /// AssistantId. A missing reception gives false.
        /// </summary>
        public async Task<bool> GetIsSecondaryByAssistantAsync(int receptionId, int assistantId)
        {
            return await
                _context.Receptions.AnyAsync(x => x.Id == receptionId && x.ReceptionAssistantSelected.Any(x => x.AssistantId == assistantId));
        }

        public async Task<List<int>> GetByAttendanceIdAsync(int attendanceId)
        {
            // Returns just the Ids of receptions with this AttendanceId, without loading whole
            // entities. The list is empty when none match.
            return await _context.Receptions.Where(x => x.AttendanceId == attendanceId).Select(x => x.Id).ToListAsync();
        }
    }
}
