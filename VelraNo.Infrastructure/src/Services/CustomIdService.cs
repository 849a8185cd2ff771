/*
 * Assigns per-center running numbers to patients, doctors, receptions, contacts, purchase and sale
 * factors, assistants, secretaries, rooms, reasons for reference and materials. Each kind has a
 * Get method that reads the highest CustomId stored for the center and returns it plus one. Its
 * Add method returns an already assigned nonzero number, or takes the Get result and saves it.
 * Patients, doctors, assistants, secretaries and materials keep their number in a separate mapping
 * row stamped with the center; the other kinds get it written onto their own entity. The center
 * comes from the request's CenterInfo, falling back to ICenterService.GetCenterId.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.CustomId;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CustomId;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.Contact;
using VelraNo.Domain.Entities.MaterialBuy;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services
{
    /// <summary>
    /// Holds no state beyond the injected context and center service; the Get methods only read,
    /// and only the Add methods call SaveChangesAsync.
    /// </summary>
    public class CustomIdService : ICustomIdService, IScopedDependency
    {
        /// <summary>
        /// Shared by every read and write here, so when an Add method saves, any other changes
        /// already tracked on this same context are saved with it.
        /// </summary>
        private readonly ApplicationDbContext _context;
        /// <summary>
        /// Fallback source of the center whenever the request carries no CenterInfo.
        /// </summary>
        private readonly ICenterService _centerService;

        public CustomIdService(
            ApplicationDbContext context,
            ICenterService centerService
            )
        {
            _context = context;
            _centerService=centerService;
        }

        #region Patient

        /// <summary>
        /// Gives the next patient number for the center: the largest CustomId among its
        /// CustomPatientIds rows plus one, or 1 when there are none. For example, rows numbered 1,
        /// 2 and 7 give 8, because gaps are not refilled. Nothing is stored here; the value becomes
        /// taken only when AddNewPatientCustomIdAsync saves it.
        /// </summary>
        public async Task<int> GetNewPatientIdAsync(GetCustomIdObj getCustomIdObj)
        {
            Ensure.ArgumentNotNull(getCustomIdObj, nameof(getCustomIdObj));

            // A CenterInfo on the request takes precedence over the current center; the same ??
            // fallback recurs in every method below.
            var centerInfo = getCustomIdObj.CenterInfo ?? _centerService.GetCenterId();
            // Sorting descending and taking the first row yields the row with the maximum
            // CustomId; an empty center leaves lastIdCustomId null.
            var lastIdCustomId = await _context.CustomPatientIds
                .FilterCenter(centerInfo)
                .OrderByDescending(x => x.CustomId)
                .FirstOrDefaultAsync();

            // The pattern binds the last number only when a row exists, so null goes to the 1
            // branch: a last number of 41 gives 42, and no row gives 1.
            var patientIdCustomId = lastIdCustomId?.CustomId is { } lastCustomId ? lastCustomId + 1 : 1;
            return patientIdCustomId;
        }

        /// <summary>
        /// Once a patient has a nonzero number in this center, repeated calls return that number
        /// without adding rows. archiveCode is stored only on a newly created row; an existing row
        /// keeps its own.
        /// </summary>
        public async Task<int> AddNewPatientCustomIdAsync(GetCustomIdObj getCustomIdObj, string archiveCode)
        {
            Ensure.ArgumentNotNull(getCustomIdObj, nameof(getCustomIdObj));

            var centerInfo = getCustomIdObj.CenterInfo ?? _centerService.GetCenterId();
            var lastIdCustomId = await _context.CustomPatientIds
                .FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.PatientId == getCustomIdObj.Id);
            // A missing row (null) and a row holding 0 both count as unnumbered and fall through
            // to allocation.
            if (lastIdCustomId?.CustomId is not null and not 0)
            {
                return lastIdCustomId.CustomId;
            }

            // Resolves the center again from the same request, so the number comes from the
            // sequence of the center the row is stamped with below.
            var newCustomId = await GetNewPatientIdAsync(getCustomIdObj);
            var customId = new CustomPatientId
            {
                CustomId = newCustomId,
                PatientId = getCustomIdObj.Id,
                ArchiveCode = archiveCode
            };

            // Stamps the new mapping row with the same center the number was computed in.
            customId.SetCenter(centerInfo);

            _context.CustomPatientIds.Add(customId);
            // The number counts as used only after this save; until then GetNewPatientIdAsync
            // would return the same value again.
            await _context.SaveChangesAsync();

            return newCustomId;
        }

        #endregion

        #region Doctor

        /// <summary>
        /// Same max-plus-one rule as for patients, applied to the center's CustomDoctorIds rows.
        /// </summary>
        public async Task<int> GetNewDoctorIdAsync(GetCustomIdObj getCustomIdObj)
        {
            Ensure.ArgumentNotNull(getCustomIdObj, nameof(getCustomIdObj));

            var centerInfo = getCustomIdObj.CenterInfo ?? _centerService.GetCenterId();
            var lastIdCustomId = await _context.CustomDoctorIds
                .FilterCenter(centerInfo)
                .OrderByDescending(x => x.CustomId)
                .FirstOrDefaultAsync();

            var doctorIdCustomId = lastIdCustomId?.CustomId is { } lastCustomId ? lastCustomId + 1 : 1;

            return doctorIdCustomId;
        }

        /// <summary>
        /// Same lookup-or-create flow as AddNewPatientCustomIdAsync, keyed on DoctorId and without
        /// an archive code; the row is queued with AddAsync before the single save.
        /// </summary>
        public async Task<int> AddNewDoctorIdAsync(GetCustomIdObj getCustomIdObj)
        {
            Ensure.ArgumentNotNull(getCustomIdObj, nameof(getCustomIdObj));

            var centerInfo = getCustomIdObj.CenterInfo ?? _centerService.GetCenterId();

            var lastIdCustomId = await _context.CustomDoctorIds
                .FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.DoctorId == getCustomIdObj.Id);
            if (lastIdCustomId?.CustomId is not null and not 0)
            {
                return lastIdCustomId.CustomId;
            }

            var newCustomId = await GetNewDoctorIdAsync(getCustomIdObj);

            var customId = new CustomDoctorId
            {
                DoctorId = getCustomIdObj.Id,
                CustomId = newCustomId
            };

            customId.SetCenter(centerInfo);

            await _context.CustomDoctorIds.AddAsync(customId);
            await _context.SaveChangesAsync();

            return newCustomId;
        }

        #endregion

        #region Reception

        /// <summary>
        /// Receptions hold their number themselves, so the maximum is taken over the center's
        /// reception rows directly rather than over a mapping table.
        /// </summary>
        public async Task<int> GetNewReceptionIdAsync(GetCustomIdObj getCustomIdObj)
        {
            Ensure.ArgumentNotNull(getCustomIdObj, nameof(getCustomIdObj));

            var centerInfo = getCustomIdObj.CenterInfo ?? _centerService.GetCenterId();

            var receptionCustomId = await _context.Receptions
                .FilterCenter(centerInfo)
                .OrderByDescending(x => x.CustomId)
                .FirstOrDefaultAsync();

            var newReceptionCustomId = receptionCustomId?.CustomId is { } lastCustomId ? lastCustomId + 1 : 1;
            return newReceptionCustomId;
        }

        /// <summary>
        /// Writes the number onto an existing reception instead of adding a row; getCustomIdObj.Id
        /// is the reception's key here, and the reception must already exist.
        /// </summary>
        public async Task<int> AddNewReceptionIdAsync(GetCustomIdObj getCustomIdObj)
        {
            Ensure.ArgumentNotNull(getCustomIdObj, nameof(getCustomIdObj));

            // This lookup is not narrowed by center; the center only decides which sequence the
            // new number comes from in GetNewReceptionIdAsync.
            var reception = await _context.Receptions.FirstOrDefaultAsync(x => x.Id == getCustomIdObj.Id);
            if (reception?.CustomId is not null and not 0)
            {
                // The cast unwraps the stored value, which the pattern above has already shown to
                // be present and nonzero.
                return (int)reception.CustomId;
            }

            var newReception = await GetNewReceptionIdAsync(getCustomIdObj);
            // FindAsync returns the entity as tracked by the context, so setting CustomId is
            // written by the following save.
            reception = await _context.Receptions.FindAsync(getCustomIdObj.Id);
            reception.CustomId = newReception;

            await _context.SaveChangesAsync();

            return newReception;
        }

        #endregion

        #region Contact

        /// <summary>
        /// Contacts reach their center through their Group, so the Group's ClinicId and OfficeId
        /// are compared with the center's instead of calling FilterCenter.
        /// </summary>
        public async Task<int> GetNewContactIdAsync(GetCustomIdObj getCustomIdObj)
        {
            Ensure.ArgumentNotNull(getCustomIdObj, nameof(getCustomIdObj));

            var centerInfo = getCustomIdObj.CenterInfo ?? _centerService.GetCenterId();

            // Both ClinicId and OfficeId must match; a contact in the same clinic but another
            // office counts in another sequence.
            var contactCustomId = await _context.Contacts.Where(x => x.Group.ClinicId == centerInfo.ClinicId && x.Group.OfficeId == centerInfo.OfficeId)
                .OrderByDescending(x => x.CustomId)
                .FirstOrDefaultAsync();

            var newContactCustomId = contactCustomId?.CustomId is { } lastCustomId ? lastCustomId + 1 : 1;
            return newContactCustomId;
        }

        /// <summary>
        /// Same write-in-place flow as receptions; the contact is looked up by Id alone, and its
        /// number comes from the Group-based sequence.
        /// </summary>
        public async Task<int> AddNewContactIdAsync(GetCustomIdObj getCustomIdObj)
        {
            Ensure.ArgumentNotNull(getCustomIdObj, nameof(getCustomIdObj));

            var contact = await _context.Contacts.FirstOrDefaultAsync(x => x.Id == getCustomIdObj.Id);
            if (contact?.CustomId is not null and not 0)
            {
                return (int)contact.CustomId;
            }

            var newContactCustomId = await GetNewContactIdAsync(getCustomIdObj);
            contact = await _context.Contacts.FindAsync(getCustomIdObj.Id);
            contact.CustomId = newContactCustomId;

            await _context.SaveChangesAsync();

            return newContactCustomId;
        }

        #endregion

        #region PurchaseFactor

        /// <summary>
        /// Max-plus-one over the center's purchase factors, read from their own CustomId column.
        /// </summary>
        public async Task<int> GetNewPurchaseFactorIdAsync(GetCustomIdObj getCustomIdObj)
        {
            Ensure.ArgumentNotNull(getCustomIdObj, nameof(getCustomIdObj));

            var centerInfo = getCustomIdObj.CenterInfo ?? _centerService.GetCenterId();

            var lastIdCustomId = await _context.PurchaseFactors
                .FilterCenter(centerInfo)
                .OrderByDescending(x => x.CustomId)
                .FirstOrDefaultAsync();

            var newPurchaseFactorCustomId = lastIdCustomId?.CustomId is { } lastCustomId ? lastCustomId + 1 : 1;
            return newPurchaseFactorCustomId;
        }

        /// <summary>
        /// Write-in-place flow again; CustomId is returned without a cast here, and a missing
        /// factor and a factor holding 0 are still treated alike.
        /// </summary>
        public async Task<int> AddNewPurchaseFactorIdAsync(GetCustomIdObj getCustomIdObj)
        {
            Ensure.ArgumentNotNull(getCustomIdObj, nameof(getCustomIdObj));

            var purchaseFactor = await _context.PurchaseFactors.FirstOrDefaultAsync(x => x.Id == getCustomIdObj.Id);
            if (purchaseFactor?.CustomId is not null and not 0)
            {
                return purchaseFactor.CustomId;
            }

            var newPurchaseFactorCustomId = await GetNewPurchaseFactorIdAsync(getCustomIdObj);

            purchaseFactor = await _context.PurchaseFactors.FindAsync(getCustomIdObj.Id);
            purchaseFactor.CustomId = newPurchaseFactorCustomId;

            await _context.SaveChangesAsync();

            return newPurchaseFactorCustomId;
        }

        #endregion

        #region SaleFactor

        /// <summary>
        /// Sale factors follow the purchase factor rule with a separate sequence, so one center can
        /// have both purchase factor 5 and sale factor 5.
        /// </summary>
        public async Task<int> GetNewSaleFactorIdAsync(GetCustomIdObj getCustomIdObj)
        {
            Ensure.ArgumentNotNull(getCustomIdObj, nameof(getCustomIdObj));

            var centerInfo = getCustomIdObj.CenterInfo ?? _centerService.GetCenterId();

            var lastIdCustomId = await _context.SaleFactors
                .FilterCenter(centerInfo)
                .OrderByDescending(x => x.CustomId)
                .FirstOrDefaultAsync();

            var newSaleFactorCustomId = lastIdCustomId?.CustomId is { } lastCustomId ? lastCustomId + 1 : 1;
            return newSaleFactorCustomId;
        }

        /// <summary>
        /// Write-in-place flow for sale factors, with the same cast on return as for receptions.
        /// </summary>
        public async Task<int> AddNewSaleFactorIdAsync(GetCustomIdObj getCustomIdObj)
        {
            Ensure.ArgumentNotNull(getCustomIdObj, nameof(getCustomIdObj));

            var saleFactor = await _context.SaleFactors.FirstOrDefaultAsync(x => x.Id == getCustomIdObj.Id);
            if (saleFactor?.CustomId is not null and not 0)
            {
                return (int)saleFactor.CustomId;
            }

            var newSaleFactorCustomId = await GetNewSaleFactorIdAsync(getCustomIdObj);

            saleFactor = await _context.SaleFactors.FindAsync(getCustomIdObj.Id);
            saleFactor.CustomId = newSaleFactorCustomId;

            await _context.SaveChangesAsync();

            return newSaleFactorCustomId;
        }

        #endregion

        #region Assistant

        /// <summary>
        /// Assistant numbering uses the center's CustomAssistantIds mapping rows and the same
        /// max-plus-one rule.
        /// </summary>
        public async Task<int> GetNewAssistantIdAsync(GetCustomIdObj getCustomIdObj)
        {
            Ensure.ArgumentNotNull(getCustomIdObj, nameof(getCustomIdObj));

            var centerInfo = getCustomIdObj.CenterInfo ?? _centerService.GetCenterId();
            var lastIdCustomId = await _context.CustomAssistantIds
                .FilterCenter(centerInfo)
                .OrderByDescending(x => x.CustomId)
                .FirstOrDefaultAsync();

            var assistantIdCustomId = lastIdCustomId?.CustomId is { } lastCustomId ? lastCustomId + 1 : 1;
            return assistantIdCustomId;
        }

        /// <summary>
        /// Lookup-or-create keyed on AssistantId within the center; like the doctor row, the new
        /// row carries only the owner Id, the number and the center.
        /// </summary>
        public async Task<int> AddNewAssistantCustomIdAsync(GetCustomIdObj getCustomIdObj)
        {
            Ensure.ArgumentNotNull(getCustomIdObj, nameof(getCustomIdObj));

            var centerInfo = getCustomIdObj.CenterInfo ?? _centerService.GetCenterId();
            var lastIdCustomId = await _context.CustomAssistantIds
                .FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.AssistantId == getCustomIdObj.Id);
            if (lastIdCustomId?.CustomId is not null and not 0)
            {
                return lastIdCustomId.CustomId;
            }

            var newCustomId = await GetNewAssistantIdAsync(getCustomIdObj);
            var id = getCustomIdObj.Id;
            var customId = new CustomAssistantId
            {
                AssistantId = id,
                CustomId = newCustomId
            };
            customId.SetCenter(centerInfo);
            _context.CustomAssistantIds.Add(customId);
            await _context.SaveChangesAsync();

            return newCustomId;
        }

        #endregion

        #region Secretary

        /// <summary>
        /// Secretaries have their own mapping table, so their sequence runs independently of
        /// assistants and doctors.
        /// </summary>
        public async Task<int> GetNewSecretaryIdAsync(GetCustomIdObj getCustomIdObj)
        {
            Ensure.ArgumentNotNull(getCustomIdObj, nameof(getCustomIdObj));

            var centerInfo = getCustomIdObj.CenterInfo ?? _centerService.GetCenterId();

            var lastIdCustomId = await _context.CustomSecretaryIds
                .FilterCenter(centerInfo)
                .OrderByDescending(x => x.CustomId)
                .FirstOrDefaultAsync();

            var secretaryIdCustomId = lastIdCustomId?.CustomId is { } lastCustomId ? lastCustomId + 1 : 1;
            return secretaryIdCustomId;
        }

        /// <summary>
        /// Same lookup-or-create flow as for assistants, keyed on SecretaryId.
        /// </summary>
        public async Task<int> AddNewSecretaryCustomIdAsync(GetCustomIdObj getCustomIdObj)
        {
            Ensure.ArgumentNotNull(getCustomIdObj, nameof(getCustomIdObj));

            var centerInfo = getCustomIdObj.CenterInfo ?? _centerService.GetCenterId();
            var lastIdCustomId = await _context.CustomSecretaryIds
                .FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.SecretaryId == getCustomIdObj.Id);
            if (lastIdCustomId?.CustomId is not null and not 0)
            {
                return lastIdCustomId.CustomId;
            }

            var newCustomId = await GetNewSecretaryIdAsync(getCustomIdObj);
            var id = getCustomIdObj.Id;
            var customId = new CustomSecretaryId
            {
                SecretaryId = id,
                CustomId = newCustomId
            };
            customId.SetCenter(centerInfo);
            _context.CustomSecretaryIds.Add(customId);
            await _context.SaveChangesAsync();

            return newCustomId;
        }

        #endregion

        #region Room

        /// <summary>
        /// Rooms reach their center through their Department, matched on both ClinicId and OfficeId
        /// in the same way contacts are matched through their Group.
        /// </summary>
        public async Task<int> GetNewRoomIdAsync(GetCustomIdObj getCustomIdObj)
        {
            Ensure.ArgumentNotNull(getCustomIdObj, nameof(getCustomIdObj));

            var centerInfo = getCustomIdObj.CenterInfo ?? _centerService.GetCenterId();

            // Projecting to an anonymous type loads only the CustomId column rather than whole
            // rooms; the result is null when the center has no room.
            var roomCustomId = await _context.Rooms.Where(x => x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId)
                .OrderByDescending(x => x.CustomId)
                .Select(x => new { x.CustomId })
                .FirstOrDefaultAsync();

            var newRoomCustomId = roomCustomId?.CustomId is { } lastCustomId ? lastCustomId + 1 : 1;
            return newRoomCustomId;
        }

        /// <summary>
        /// Unlike the reception and contact versions, the existing-number check here also requires
        /// the room to sit in the center; the room is then loaded by key to receive its number.
        /// </summary>
        public async Task<int> AddNewRoomCustomIdAsync(GetCustomIdObj getCustomIdObj)
        {
            Ensure.ArgumentNotNull(getCustomIdObj, nameof(getCustomIdObj));

            var centerInfo = getCustomIdObj.CenterInfo ?? _centerService.GetCenterId();
            // A room has no center of its own; it is found in the center through its Department,
            // as the next number is.
            var lastIdCustomId = await _context.Rooms
                .Where(x => x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId).FirstOrDefaultAsync(x => x.Id == getCustomIdObj.Id);
            if (lastIdCustomId?.CustomId is not null and not 0)
            {
                return (int)lastIdCustomId.CustomId;
            }

            var newCustomId = await GetNewRoomIdAsync(getCustomIdObj);

            var room = await _context.Rooms.FindAsync(getCustomIdObj.Id);
            room.CustomId = newCustomId;
            await _context.SaveChangesAsync();

            return newCustomId;
        }

        #endregion

        #region ReasonForReference

        /// <summary>
        /// Reasons for reference are filtered with FilterCenter and store their number on the
        /// entity; the projection again fetches only CustomId.
        /// </summary>
        public async Task<int> GetNewReasonForReferenceIdAsync(GetCustomIdObj getCustomIdObj)
        {
            Ensure.ArgumentNotNull(getCustomIdObj, nameof(getCustomIdObj));

            var centerInfo = getCustomIdObj.CenterInfo ?? _centerService.GetCenterId();

            var lastIdCustomId = await _context.ReasonForReferences
                .FilterCenter(centerInfo)
                .OrderByDescending(x => x.CustomId)
                .Select(x => new { x.CustomId })
                .FirstOrDefaultAsync();

            var reasonForReferenceIdCustomId = lastIdCustomId?.CustomId is { } lastCustomId ? lastCustomId + 1 : 1;

            return reasonForReferenceIdCustomId;
        }

        /// <summary>
        /// Write-in-place flow with a center-filtered existence check, as for rooms.
        /// </summary>
        public async Task<int> AddNewReasonForReferenceCustomIdAsync(GetCustomIdObj getCustomIdObj)
        {
            Ensure.ArgumentNotNull(getCustomIdObj, nameof(getCustomIdObj));

            var centerInfo = getCustomIdObj.CenterInfo ?? _centerService.GetCenterId();

            var lastIdCustomId = await _context.ReasonForReferences
                .FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == getCustomIdObj.Id);
            if (lastIdCustomId?.CustomId is not null and not 0)
            {
                return (int)lastIdCustomId.CustomId;
            }

            var newCustomId = await GetNewReasonForReferenceIdAsync(getCustomIdObj);

            var reasonForReference = await _context.ReasonForReferences.FindAsync(getCustomIdObj.Id);
            reasonForReference.CustomId = newCustomId;
            await _context.SaveChangesAsync();

            return newCustomId;
        }

        #endregion

        #region Material

        /// <summary>
        /// Max-plus-one over the center's MaterialCustomIds rows, reading only the CustomId column.
        /// </summary>
        public async Task<int> GetNewMaterialIdAsync(GetCustomIdObj getCustomIdObj)
        {
            Ensure.ArgumentNotNull(getCustomIdObj, nameof(getCustomIdObj));

            var centerInfo = getCustomIdObj.CenterInfo ?? _centerService.GetCenterId();

            var materialCustomId =await _context.MaterialCustomIds
                .FilterCenter(centerInfo)
                .OrderByDescending(x => x.CustomId)
                .Select(x => new { x.CustomId })
                .FirstOrDefaultAsync();

            var newMaterialCustomId = materialCustomId?.CustomId is { } lastCustomId ? lastCustomId + 1 : 1;
            return newMaterialCustomId;
        }

        /// <summary>
        /// Always allocates: it takes the next number for the center, saves a new mapping row for
        /// the material with it, and returns that number.
        /// </summary>
        public async Task<int> AddMaterialCustomIdAsync(GetCustomIdObj getCustomIdObj)
        {
            Ensure.ArgumentNotNull(getCustomIdObj, nameof(getCustomIdObj));

            // lastCustomId holds the result of GetNewMaterialIdAsync, the next free number, for
            // example 13 when 12 is the highest stored.
            var lastCustomId = await GetNewMaterialIdAsync(getCustomIdObj);

            var newCustomId = new MaterialCustomId
            {
                MaterialId = getCustomIdObj.Id,
                CustomId = lastCustomId
            };
            // Resolved with the same fallback as in GetNewMaterialIdAsync, so the row is stamped
            // with the center whose sequence produced the number.
            newCustomId.SetCenter(getCustomIdObj.CenterInfo ?? _centerService.GetCenterId());

            _context.MaterialCustomIds.Add(newCustomId);
            await _context.SaveChangesAsync();

            return lastCustomId;
        }


        #endregion
    }
}
