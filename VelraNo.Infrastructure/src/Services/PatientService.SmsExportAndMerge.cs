/*
 * Serves patient data for the current center: it lists SMS-ready phone numbers, exports the
 * filtered patient list to Excel, reads and stores fingerprint data, finds the highest numeric
 * archive code, clears the cached patient list, merges duplicate patients and sends one bulk SMS.
 * Most methods first ask centerService for the center's office and clinic ids and scope their
 * queries or cache key to that center. They reach the data through FilterCenter or
 * GetPatientsQuery on the EF context, or through raw SQL run with Dapper on a new connection built
 * from the context's connection string. The export and the bulk SMS share GetPatientsQuery, so
 * both see the patient set the request's filters describe.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.CustomId;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Application.DTOs.Requests.Sms;
using VelraNo.Application.DTOs.Responses.Patient;
using VelraNo.Application.DTOs.Responses.User;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Application.Models;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CustomId;
using VelraNo.Persistence.DataContext;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DNTPersianUtils.Core;
using VelraNo.Persistence.Extensions;
using Dapper;
using AutoMapper;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Services.Dto.Requests;
using LicenseManager.Services.Services;
using Newtonsoft.Json;

namespace VelraNo.Infrastructure.Services;

public partial class PatientService : IPatientService, IScopedDependency
{
    #region Public Method

    /// <summary>
    /// Takes the center ids from the caller instead of from centerService. The optional doctor id
    /// narrows the list to patients that doctor has served.
    /// </summary>
    public async Task<IEnumerable<GetAllSmsPhonesResponseDto>> GetAllSmsPhones(BaseCenterDto baseCenterDto, int? doctorId)
    {
        // A center row with a null OfficeId or ClinicId matches any value passed in. When
        // @DoctorId is null the EXISTS test is skipped; otherwise the patient needs at least one
        // reception whose done service lists that doctor. The length check and the '09' prefix
        // check cut rows in SQL before the in-memory check. SQL Server's LEN ignores trailing
        // spaces, so a value with trailing blanks still passes here and is trimmed later.
        const string query = @"SELECT DISTINCT
                             SmsPhone
                           FROM 
                             CenterPatients AS CP
                             INNER JOIN
                             Patients AS P ON CP.PatientId=P.Id
                           WHERE
                             (OfficeId IS NULL OR OfficeId=@OfficeId) AND
                             (ClinicId IS NULL OR ClinicId=@ClinicId) AND
                             (@DoctorId IS NULL OR EXISTS (SELECT 1 FROM Receptions AS R
                               INNER JOIN DoneServices AS D ON D.ReceptionId=R.Id
                               INNER JOIN DoneServiceUsers AS U ON U.DoneServiceId=D.Id
                               WHERE R.PatientId=P.Id AND U.DoctorId=@DoctorId)) AND
                             SmsPhone IS NOT NULL AND 
                             LEN(SmsPhone)=11 AND
                             SmsPhone LIKE '09%'";
        // Dapper runs on its own SqlConnection built from the EF context's connection string, and
        // await using disposes it when the method ends.
        await using var connection = new Microsoft.Data.SqlClient.SqlConnection(context.Database.GetConnectionString());
        var patientWithoutAppointments =
            await connection.QueryAsync<GetAllSmsPhonesResponseDto>(query, new
            {
                DoctorId = doctorId,
                ClinicId = baseCenterDto.ClinicId,
                OfficeId = baseCenterDto.OfficeId
            });

        // DISTINCT runs on the raw stored text. Two values that differ only in digit script or
        // surrounding spaces therefore both come back, and they can become equal after Trim and
        // ToEnglishNumbers, which turns Persian and Arabic digits into ASCII.
        return patientWithoutAppointments.Where(x => x.SmsPhone.IsValidMobile()).Select(x => new GetAllSmsPhonesResponseDto(x.SmsPhone.Trim().ToEnglishNumbers()))
            .ToList();
    }

    /// <summary>
    /// Builds the same filtered patient query used for searching and projects each row to the
    /// patient and its delete flag. It sorts by patient Id descending, maps the rows to export rows
    /// with AutoMapper, and hands them to documentService, which returns the workbook as a
    /// MemoryStream.
    /// </summary>
    public async Task<MemoryStream> ExportToExcel(SearchPatientDto searchPatient)
    {
        // The request is checked before the center lookup, because GetPatientsQuery reads its
        // filters from it.
        Ensure.ArgumentNotNull(searchPatient, nameof(searchPatient));
        var baseCenterDto = centerService.GetCenterId();
        var patients = await GetPatientsQuery(searchPatient, baseCenterDto).Select(x => new PatientDbSelect
        {
            IsDelete = x.IsDelete,
            Patient = x.Patient
        }).OrderByDescending(x => x.Patient.Id).ToListAsync();
        var patientExportToExcelResponses = mapper.Map<List<PatientExportToExcelResponse>>(patients);
        return documentService.ExportReportToExcel(new ExportToExcelModel<PatientExportToExcelResponse>
        {
            Items = patientExportToExcelResponses,
            SheetName = "Patients",
            Title = "لیست بیماران"
        });
    }

    /// <summary>
    /// Returns the id, name and stored fingerprint template of each patient of the current center
    /// that has one; the IS NOT NULL condition leaves out patients without fingerprint data.
    /// </summary>
    public async Task<IEnumerable<GetPatientWithFingerPrintResponse>> GetPatientWithFingerPrintAsync()
    {
        var baseCenterDto = centerService.GetCenterId();
        var query = @"SELECT
                            P.Id AS PatientId,
                            FirstName,
                        	LastName,
                        	FingerPrintData
                          FROM 
                            CenterPatients AS CP
                            INNER JOIN
                            Patients AS P ON CP.PatientId=P.Id
                        	   INNER JOIN
                            USERS AS U ON P.UserId=U.Id
                          WHERE
                            (OfficeId IS NULL OR OfficeId=@OfficeId) AND
                            (ClinicId IS NULL OR ClinicId=@ClinicId) AND
                            FingerPrintData IS NOT NULL";
        await using var connection = new Microsoft.Data.SqlClient.SqlConnection(context.Database.GetConnectionString());
        // The center DTO itself is the parameter object: Dapper binds its OfficeId and ClinicId
        // properties to @OfficeId and @ClinicId by name.
        var patients = await connection.QueryAsync<GetPatientWithFingerPrintResponse>(query, baseCenterDto);
        return patients;
    }

    /// <summary>
    /// Overwrites both fingerprint fields of the user behind the patient, so a null in the request
    /// clears the stored value.
    /// </summary>
    public async Task UpdateFingerPrintAsync(UpdatePatientFingerPrintRequestDto request)
    {
        var baseCenterDto = centerService.GetCenterId();
        // The center filter runs first, so a patient id from another center is treated as not
        // found instead of being updated.
        var patientInfo = await context.CenterPatients.Include(x => x.Patient).ThenInclude(x => x.User)
            .FilterCenter(baseCenterDto).FirstOrDefaultAsync(x => x.PatientId == request.PatientId);
        if (patientInfo == null)
        {
            // The message, in Persian, reports that the patient's information was not found.
            throw new BadRequestException("اطلاعات بیمار یافت نشد");
        }
        patientInfo.Patient.User.FingerPrintData = request.FingerPrintDataBytes;
        patientInfo.Patient.User.FingerPrintImage = request.FingerPrintImageBytes;
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Returns the largest archive code in the current center that parses as an int, as a string,
    /// or null when there is none.
    /// </summary>
    public async Task<string> GetMaxArchiveCodeAsync()
    {
        var baseCenterDto = centerService.GetCenterId();
        var patientArchiveCodes = await context.CustomPatientIds.FilterCenter(baseCenterDto)
            .Where(x => x.ArchiveCode != null).Select(x => x.ArchiveCode).ToListAsync();
        // Codes that are not whole numbers are dropped. For "12", "A7" and "30" this parses 12 and
        // 30 and returns "30". With no numeric code, DefaultIfEmpty supplies 0, so Max is 0 and
        // the method returns null; a code that is literally "0" also gives null.
        var maxArchiveCode = patientArchiveCodes.Where(c => int.TryParse(c, out _)).Select(int.Parse).DefaultIfEmpty().Max();
        return maxArchiveCode == 0 ? null : maxArchiveCode.ToString();
    }

    /// <summary>
    /// The key is derived from the current center, so only this center's default patient list is
    /// removed from the cache. Call it after changing patient data so the next read rebuilds the
    /// list.
    /// </summary>
    public void InvalidateGetPatientCache()
    {
        var baseCenterDto = centerService.GetCenterId();
        var cacheKey = cacheKeyService.GetPatientsDefaultCacheKey(baseCenterDto);
        cacheService.Clear(cacheKey);
    }

    /// <summary>
    /// Merges patients of clinic 25 that share a national code into one surviving record and
    /// soft-deletes the others. It works in memory on one loaded list, calls SaveChanges
    /// synchronously after each merged duplicate, and returns true.
    /// </summary>
    public async Task<bool> FixDupplicatePatientAsync()
    {
        // Patient ids and user ids in these arrays are kept out of every duplicate group.
        var ignorePatients = new int[] { 122207, 121889, 122634, 122552, 122364, 122208, 121690 };
        var ignoreUsers = new int[] { 128074, 128392, 128737 };
        // Loads each patient with its user and its general health records in one query, so the
        // merge below can read and change them without further round trips.
        var query = context.CenterPatients.Include(x => x.Patient).ThenInclude(x => x.User).Include(x => x.Patient).ThenInclude(x => x.GeneralHealthInformations).Where(c => c.ClinicId == 25).Select(x => x.Patient).ToList();

        foreach (var patient in query)
        {
            // Groups on the user's national code; patients whose user has no national code also
            // match each other, since null equals null in C#. Each member of a group runs this
            // same lookup, so a group is visited once per member, and the first match in list
            // order is the survivor each time.
            var duplicatePatientLess = query.Where(x => x.User.NationalCode == patient.User.NationalCode && !ignoreUsers.Contains(x.UserId) && !ignorePatients.Contains(x.Id)).ToList();
            var savedPatient = null as Patient;


            foreach (var duplicatePatient in duplicatePatientLess)
            {
                // The first group member becomes the survivor and is not changed by its own pass;
                // it may be the outer patient itself.
                if (savedPatient == null)
                {
                    savedPatient = duplicatePatient;
                    continue;
                }

                // Each assignment below keeps the survivor's value and takes the duplicate's only
                // when the survivor's is null. For example, a survivor Height of null and a
                // duplicate Height of 170 gives 170, while a survivor Height of 165 stays 165.
                savedPatient.EducationId = !savedPatient.EducationId.HasValue ? duplicatePatient.EducationId : savedPatient.EducationId;
                savedPatient.SupplementInuranceId = !savedPatient.SupplementInuranceId.HasValue ? duplicatePatient.SupplementInuranceId : savedPatient.SupplementInuranceId;

                savedPatient.SmsPhone = savedPatient.SmsPhone == null ? duplicatePatient.SmsPhone : savedPatient.SmsPhone;
                savedPatient.BirthPlace = savedPatient.BirthPlace == null ? duplicatePatient.BirthPlace : savedPatient.BirthPlace;
                savedPatient.BookLetNumber = savedPatient.BookLetNumber == null ? duplicatePatient.BookLetNumber : savedPatient.BookLetNumber;
                savedPatient.AreaId = !savedPatient.AreaId.HasValue ? duplicatePatient.AreaId : savedPatient.AreaId;
                savedPatient.AwarenessMethodId = !savedPatient.AwarenessMethodId.HasValue ? duplicatePatient.AwarenessMethodId : savedPatient.AwarenessMethodId;
                savedPatient.BloodGroup = !savedPatient.BloodGroup.HasValue ? duplicatePatient.BloodGroup : savedPatient.BloodGroup;
                savedPatient.CityId = !savedPatient.CityId.HasValue ? duplicatePatient.CityId : savedPatient.CityId;
                savedPatient.ReagentId = !savedPatient.ReagentId.HasValue ? duplicatePatient.ReagentId : savedPatient.ReagentId;
                savedPatient.BloodGroup = !savedPatient.BloodGroup.HasValue ? duplicatePatient.BloodGroup : savedPatient.BloodGroup;
                savedPatient.JobId = !savedPatient.JobId.HasValue ? duplicatePatient.JobId : savedPatient.JobId;
                savedPatient.MaritalStatusId = !savedPatient.MaritalStatusId.HasValue ? duplicatePatient.MaritalStatusId : savedPatient.MaritalStatusId;

                savedPatient.Height = !savedPatient.Height.HasValue ? duplicatePatient.Height : savedPatient.Height;
                savedPatient.Weight = !savedPatient.Weight.HasValue ? duplicatePatient.Weight : savedPatient.Weight;
                savedPatient.CountChild = !savedPatient.CountChild.HasValue ? duplicatePatient.CountChild : savedPatient.CountChild;
                savedPatient.HomeAddress = savedPatient.HomeAddress == null ? duplicatePatient.HomeAddress : savedPatient.HomeAddress;
                savedPatient.InsuranceId = !savedPatient.InsuranceId.HasValue ? duplicatePatient.InsuranceId : savedPatient.InsuranceId;
                savedPatient.BookLetNumber = savedPatient.BookLetNumber == null ? duplicatePatient.BookLetNumber : savedPatient.BookLetNumber;
                savedPatient.ReasonForReferenceId = !savedPatient.ReasonForReferenceId.HasValue ? duplicatePatient.ReasonForReferenceId : savedPatient.ReasonForReferenceId;
                savedPatient.HomePhone = savedPatient.HomePhone == null ? duplicatePatient.HomePhone : savedPatient.HomePhone;
                savedPatient.SmsPhone = savedPatient.SmsPhone == null ? duplicatePatient.SmsPhone : savedPatient.SmsPhone;
                savedPatient.InsuranceFundsId = !savedPatient.InsuranceFundsId.HasValue ? duplicatePatient.InsuranceFundsId : savedPatient.InsuranceFundsId;
                savedPatient.SupplementInuranceId = !savedPatient.SupplementInuranceId.HasValue ? duplicatePatient.SupplementInuranceId : savedPatient.SupplementInuranceId;
                savedPatient.Comment = savedPatient.Comment == null ? duplicatePatient.Comment : savedPatient.Comment;
                savedPatient.CityId = !savedPatient.CityId.HasValue ? duplicatePatient.CityId : savedPatient.CityId;
                savedPatient.AreaId = !savedPatient.AreaId.HasValue ? duplicatePatient.AreaId : savedPatient.AreaId;
                // Unlike the other fields, this flag is set to false on the survivor whatever
                // either record held.
                savedPatient.DisableSmsNotifications = false;
                savedPatient.ReagentId = !savedPatient.ReagentId.HasValue ? duplicatePatient.ReagentId : savedPatient.ReagentId;
                savedPatient.AwarenessMethodId = !savedPatient.AwarenessMethodId.HasValue ? duplicatePatient.AwarenessMethodId : savedPatient.AwarenessMethodId;
                savedPatient.DiagnosisDate = !savedPatient.DiagnosisDate.HasValue ? duplicatePatient.DiagnosisDate : savedPatient.DiagnosisDate;
                savedPatient.AwarenessMethodId = !savedPatient.AwarenessMethodId.HasValue ? duplicatePatient.AwarenessMethodId : savedPatient.AwarenessMethodId;

                savedPatient.AwarenessMethodId = !savedPatient.AwarenessMethodId.HasValue ? duplicatePatient.AwarenessMethodId : savedPatient.AwarenessMethodId;

                // The same null-fill rule applies to the linked user, including login fields such
                // as UserName and Password and the confirmation code.
                savedPatient.User.FirstName = savedPatient.User.FirstName == null ? duplicatePatient.User.FirstName : savedPatient.User.FirstName;
                savedPatient.User.LastName = savedPatient.User.LastName == null ? duplicatePatient.User.LastName : savedPatient.User.LastName;
                savedPatient.User.Gender = !savedPatient.User.Gender.HasValue ? duplicatePatient.User.Gender : savedPatient.User.Gender;
                savedPatient.User.NationalCode = savedPatient.User.NationalCode == null ? duplicatePatient.User.NationalCode : savedPatient.User.NationalCode;
                savedPatient.User.BirthDate = !savedPatient.User.BirthDate.HasValue ? duplicatePatient.User.BirthDate : savedPatient.User.BirthDate;
                savedPatient.User.Email = savedPatient.User.Email == null ? duplicatePatient.User.Email : savedPatient.User.Email;
                savedPatient.User.WebSite = savedPatient.User.WebSite == null ? duplicatePatient.User.WebSite : savedPatient.User.WebSite;
                savedPatient.User.PhoneNumber = savedPatient.User.PhoneNumber == null ? duplicatePatient.User.PhoneNumber : savedPatient.User.PhoneNumber;
                savedPatient.User.Mobile = savedPatient.User.Mobile == null ? duplicatePatient.User.Mobile : savedPatient.User.Mobile;
                savedPatient.User.Comment = savedPatient.User.Comment == null ? duplicatePatient.User.Comment : savedPatient.User.Comment;
                savedPatient.User.UserName = savedPatient.User.UserName == null ? duplicatePatient.User.UserName : savedPatient.User.UserName;
                savedPatient.User.Password = savedPatient.User.Password == null ? duplicatePatient.User.Password : savedPatient.User.Password;
                savedPatient.User.Picture = savedPatient.User.Picture == null ? duplicatePatient.User.Picture : savedPatient.User.Picture;
                savedPatient.User.FatherName = savedPatient.User.FatherName == null ? duplicatePatient.User.FatherName : savedPatient.User.FatherName;
                savedPatient.User.IsSyncWithAutomation = !savedPatient.User.IsSyncWithAutomation.HasValue ? duplicatePatient.User.IsSyncWithAutomation : savedPatient.User.IsSyncWithAutomation;
                savedPatient.User.LastLogin = !savedPatient.User.LastLogin.HasValue ? duplicatePatient.User.LastLogin : savedPatient.User.LastLogin;
                savedPatient.User.ConfirmCode = savedPatient.User.ConfirmCode == null ? duplicatePatient.User.ConfirmCode : savedPatient.User.ConfirmCode;
                savedPatient.User.ConfirmCodeExpireDate = !savedPatient.User.ConfirmCodeExpireDate.HasValue ? duplicatePatient.User.ConfirmCodeExpireDate : savedPatient.User.ConfirmCodeExpireDate;

                // Fingerprint data and image are filled separately, so a survivor can end up with
                // one of them from each record.
                savedPatient.User.FingerPrintData = savedPatient.User.FingerPrintData == null ? duplicatePatient.User.FingerPrintData : savedPatient.User.FingerPrintData;
                savedPatient.User.FingerPrintImage = savedPatient.User.FingerPrintImage == null ? duplicatePatient.User.FingerPrintImage : savedPatient.User.FingerPrintImage;

                // The duplicate's health records are pointed at the survivor's id, so they stay
                // attached after the duplicate is marked deleted.
                foreach (var generalHealthInformation in duplicatePatient.GeneralHealthInformations)
                {
                    generalHealthInformation.PatientId = savedPatient.Id;
                }

                // Deletion is soft: the patient and its user both stay in the database with
                // IsDelete set.
                duplicatePatient!.IsDelete = true;
                duplicatePatient.User.IsDelete = true;

                context.GeneralHealthInformation.UpdateRange(savedPatient.GeneralHealthInformations);
                context.Patients.Update(savedPatient);
                context.Patients.Update(savedPatient);
                context.SaveChanges();
            }
        }

        return true;
    }

    /// <summary>
    /// Sends one message text to each valid SMS phone among the patients that the request's filters
    /// match in the current center. It reports how many numbers were used and how many were
    /// skipped.
    /// </summary>
    public async Task<SendBulkSmsResult> SendBulkSmsAsync(SendBulkSmsDto request)
    {
        var centerInfo = centerService.GetCenterId();
        var smsPhones = await GetPatientsQuery(request, centerInfo).Where(x => x.Patient.SmsPhone != null)
            .Select(x => x.Patient.SmsPhone).ToListAsync();


        // A number is kept only if IsValidMobile accepts it, and is then trimmed and turned into
        // ASCII digits. Unlike GetAllSmsPhones, this method does not remove duplicates.
        var validNumbers = smsPhones.Where(mobile => mobile.IsValidMobile()).Select(x => x.Trim().ToEnglishNumbers())
            .ToArray();

        // Only the first element of the returned tuple is used, as the success flag for the whole
        // batch.
        var (record, _) = await smsService.SendSimpleAsync(new SimpleSmsDto
        {
            Mobiles = validNumbers,
            Text = request.Text,
            ClinicId = centerInfo.ClinicId,
            OfficeId = centerInfo.OfficeId
        }, true);


        // The counts come from the two lists. With 10 stored phones of which 7 are valid, a
        // successful send reports 7 sent, 7 valid and 3 invalid; a failed send reports 0 sent with
        // the same valid and invalid counts.
        return new SendBulkSmsResult
        {
            IsSuccess = record,
            TotalSendSms = record ? validNumbers.Length : 0,
            NumberOfValidMobiles = validNumbers.Length,
            NumberOfInvalidMobiles = smsPhones.Count - validNumbers.Length
        };
    }
    #endregion

}
