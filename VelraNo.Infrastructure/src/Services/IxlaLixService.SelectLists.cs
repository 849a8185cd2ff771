/*
 * Reads patient-centred data and creates patient records through the shared _context of the
 * partial IxlaLixService class. Every lookup starts from a national code and joins center
 * registrations (CenterPatients) or reserve times (DoctorReserveTimes) to the clinic or office
 * that owns them. Centers are identified by their AccountingSecretKey or UniqeId. Reads are LINQ
 * projections that Entity Framework Core turns into SQL, so only the selected fields are loaded.
 * The methods do not depend on each other, and CreatePatientAsync is the only one that saves
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Departmetns;
using VelraNo.Application.DTOs.Requests.IxlaLix;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services
{
    public partial class IxlaLixService : IIxlaLixService, IScopedDependency
    {
        /// <summary>
        /// Collects the accounting secret key of each center linked to the patient, first from
        /// center registrations and then from reserve times. Each row gives its office's key when
        /// an office is set, otherwise its clinic's key. Nothing is deduplicated, so a center is
        /// returned once per matching row in either source. An unknown national code gives an empty
        /// list.
        /// </summary>
        public async Task<IEnumerable<string>> GetCentersForPatientAsync(IxlaLixGetCentersForPatientParams request)
        {
            var SecretKeies = new List<string>();
            SecretKeies.AddRange(await _context.CenterPatients.Where(x => x.Patient.User.NationalCode == request.NationalCode).Select(x => x.Office != null ? x.Office.AccountingSecretKey : x.Clinic.AccountingSecretKey).ToListAsync());
            SecretKeies.AddRange(await _context.DoctorReserveTimes.Where(x => x.Patient.User.NationalCode == request.NationalCode).Select(x => x.Office != null ? x.Office.AccountingSecretKey : x.Clinic.AccountingSecretKey).ToListAsync());

            return SecretKeies;
        }
        /// <summary>
        /// Returns the national codes of the doctors the patient has reserve times with,
        /// deduplicated in SQL by Distinct. Rows without a DoctorId are dropped before the doctor's
        /// user is read. Despite the list's name, its values are national codes.
        /// </summary>
        public async Task<IEnumerable<string>> GetDoctorsForPatientAsync(IxlaLixGetDoctorsForPatientParams request)
        {
            var DoctorIds = new List<string>();
            DoctorIds.AddRange(await _context.DoctorReserveTimes.Where(x => x.Patient.User.NationalCode == request.NationalCode && x.DoctorId != null).Select(x => x.Doctor.User.NationalCode).Distinct().ToListAsync());

            return DoctorIds;
        }

        /// <summary>
        /// Lists the centers of the patient's reserve times from today through five days ahead,
        /// keeping only reserve times whose clinic has the requested doctor in one of its
        /// departments. The window compares calendar dates: with today the 10th, any time on the
        /// 10th to the 15th passes, six days inclusive. Each field takes the clinic's value when a
        /// clinic is set, otherwise the office's. One row is produced per reserve time, so a center
        /// can repeat. Latitude is Location.Y and longitude Location.X. Location joins the address
        /// with "-" and UniCode when UniCode is set; otherwise it ends in a space.
        /// </summary>
        public async Task<List<IxlaLixGetCenterSelectListResponse>> GetCenterSelectListAsync(IxlaLixGetCenterSelectListParams request)
        {
            return await _context.DoctorReserveTimes
            .Where(r =>
                r.Patient.User.NationalCode == request.NationalCode &&
                r.Clinic.Departments.SelectMany(d => d.DoctorDepartments).Select(d => d.Doctor).Any(d => d.User.NationalCode == request.DoctorNationalCode) &&
                r.Date.Date >= DateTime.Now.Date &&
                r.Date.Date <= DateTime.Now.Date.AddDays(5))
            .Select(r => new IxlaLixGetCenterSelectListResponse
            {
                CenterName = r.Clinic != null ? r.Clinic.Name : r.Office.Title,
                SecretKey = r.Clinic != null ? r.Clinic.AccountingSecretKey : r.Office.AccountingSecretKey,
                CenterId = r.Clinic != null ? r.Clinic.UniqeId : r.Office.UniqeId,
                GeoLocation = new IxlaLixGetCenterSelectListResponse.GeoLocationDto
                {
                    Lat = r.Clinic != null ? r.Clinic.Location.Y : r.Office.Location.Y,
                    Lon = r.Clinic != null ? r.Clinic.Location.X : r.Office.Location.X,
                },
                Address = r.Clinic != null ?
                new IxlaLixGetCenterSelectListResponse.AddressDto
                {
                    City = r.Clinic.City.Name,
                    Location = $"{r.Clinic.Address} {(r.Clinic.UniCode != null ? "-" + r.Clinic.UniCode : "")}"
                } :
                new IxlaLixGetCenterSelectListResponse.AddressDto
                {
                    City = r.Office.City.Name,
                    Location = $"{r.Office.Address} {(r.Office.UniCode != null ? "-" + r.Office.UniCode : "")}"
                }
            }).ToListAsync();
        }
        /// <summary>
        /// Builds one entry per patient reserve time that is at a clinic and starts no earlier than
        /// an hour ago, where the clinic's departments include the requested doctor. At 14:30, a
        /// 13:45 reserve is kept and a 13:15 one is dropped. DoctorName, NationalCode,
        /// ConsultReserveTimeId and ServiceId come from the first doctor found across the clinic's
        /// departments. When no department doctor exists, they fall back to the first doctor linked
        /// through the clinic's secretaries. ConsultReserveTimeId is that doctor's slot whose
        /// WeekDay equals the reserve date's DayOfWeek as an int, where Sunday is 0.
        /// </summary>
        public async Task<List<IxlaLixGetDoctorSelectListResponse>> GetDoctorSelectListAsync(IxlaLixGetDoctorSelectListParams request)
        {
            // Payment fields come from the first inquiry result of the reserve's invoice.
            // CheckoutDetails maps each checkout line to its service UniqeId, title and price.
            // IsDone is true only when Visited is true. ServiceId is the doctor's first service
            // with ConsultationType.First whose service is enabled.
            return await _context.DoctorReserveTimes
            .Where(r =>
                r.Patient.User.NationalCode == request.NationalCode &&
                r.Clinic != null &&
                r.Date >= DateTime.Now.AddMinutes(-60) &&
                r.Clinic.Departments.SelectMany(d => d.DoctorDepartments).Select(d => d.Doctor).Any(d => d.User.NationalCode == request.DoctorNationalCode)
            )
                .Select(r => new IxlaLixGetDoctorSelectListResponse
                {
                    DoctorName = r.Clinic.Departments.SelectMany(d => d.DoctorDepartments).Select(d => d.Doctor).Select(x => new { Name = $"دکتر {x.User.Gender.GetNamePrefix()} {x.User.FirstName} {x.User.LastName}" }).FirstOrDefault() != null ?
                    r.Clinic.Departments.SelectMany(d => d.DoctorDepartments).Select(d => d.Doctor).Select(x => new { Name = $"دکتر {x.User.Gender.GetNamePrefix()} {x.User.FirstName} {x.User.LastName}" }).FirstOrDefault().Name :
                    r.Clinic.DoctorsSecretaries.Select(d => d.Doctor).Select(x => new { Name = $"دکتر {x.User.Gender.GetNamePrefix()} {x.User.FirstName} {x.User.LastName}" }).FirstOrDefault().Name,
                    NationalCode = r.Clinic.Departments.SelectMany(d => d.DoctorDepartments).Select(d => d.Doctor).Select(x => new { x.User.NationalCode }).FirstOrDefault() != null ?
                    r.Clinic.Departments.SelectMany(d => d.DoctorDepartments).Select(d => d.Doctor).Select(x => new { x.User.NationalCode }).FirstOrDefault().NationalCode :
                    r.Clinic.DoctorsSecretaries.Select(d => d.Doctor).Select(x => new { x.User.NationalCode }).FirstOrDefault().NationalCode,
                    ConsultReserveTimeId = r.Clinic.Departments.SelectMany(d => d.DoctorDepartments).Select(d => d.Doctor).Select(x => new { x.ConsultReserveTimes.Where(x => x.WeekDay == (int)r.Date.DayOfWeek).FirstOrDefault().Id }).FirstOrDefault() != null ?
                    r.Clinic.Departments.SelectMany(d => d.DoctorDepartments).Select(d => d.Doctor).Select(x => new { x.ConsultReserveTimes.Where(x => x.WeekDay == (int)r.Date.DayOfWeek).FirstOrDefault().Id }).FirstOrDefault().Id :
                    r.Clinic.DoctorsSecretaries.Select(d => d.Doctor).Select(x => new { x.ConsultReserveTimes.Where(x => x.WeekDay == (int)r.Date.DayOfWeek).FirstOrDefault().Id }).FirstOrDefault().Id,
                    ReserveDateTime = r.Date,
                    ReserveTimeId = r.Id,
                    Invoice = new IxlaLixGetDoctorSelectListResponse.InvoiceDto
                    {
                        Id = r.Invoice.UniqeId,
                        Date = r.Invoice.CreateDate,
                        Payments = r.Invoice.InvoiceInqueryResults != null ? new IxlaLixGetDoctorSelectListResponse.InvoiceDto.Payment
                        {
                            Date = r.Invoice.InvoiceInqueryResults.First().PaymentDate,
                            TransactionNumber = r.Invoice.InvoiceInqueryResults.First().TransactionNumber,
                            FinalPrice = r.Invoice.InvoiceInqueryResults.First().FinalAmount,
                            Tax = r.Invoice.InvoiceInqueryResults.First().TaxAmount,
                            PaymentType = r.Invoice.InvoiceInqueryResults.First().PaymentType,
                            PaymentTypeTitle = r.Invoice.InvoiceInqueryResults.First().PaymentType.GetDescription()
                        } : null,
                        PaymentMethod = r.Invoice.PaymentMethod
                    },
                    IsDone = r.Visited == true,
                    ServiceId = r.Clinic.Departments.SelectMany(d => d.DoctorDepartments).Select(d => d.Doctor).Select(x => new { x.ServiceDoctors.Where(x => x.ConsultationType == ConsultationType.First && x.Service.Enabled).FirstOrDefault().ServiceId }).FirstOrDefault() != null ?
                    r.Clinic.Departments.SelectMany(d => d.DoctorDepartments).Select(d => d.Doctor).Select(x => new { x.ServiceDoctors.Where(x => x.ConsultationType == ConsultationType.First && x.Service.Enabled).FirstOrDefault().ServiceId }).FirstOrDefault().ServiceId :
                    r.Clinic.DoctorsSecretaries.Select(d => d.Doctor).Select(x => new { x.ServiceDoctors.Where(x => x.ConsultationType == ConsultationType.First && x.Service.Enabled).FirstOrDefault().ServiceId }).FirstOrDefault().ServiceId,
                    CheckoutDetails = r.Invoice.CheckoutDetails.Select(x => new IxlaLixGetDoctorSelectListResponse.InvoiceDto.CheckoutDetail { ServiceId = x.Service.UniqeId, ServiceName = x.Service.Title, ServicePrice = x.Price }).ToList()
                })
                .ToListAsync();
        }
        /// <summary>
        /// Returns center registrations scoped by SecretKey, shaped for the patient list. A null
        /// SecretKey returns an empty list without querying. The user whose national code is
        /// request.NationalCode sets the scope. Age is computed from the birth date as of the
        /// registration date. Id is the country's TafsiliId, or TightId when that is null, for a
        /// non-Iranian patient with a country. In every other case Id is the national code.
        /// </summary>
        public async Task<List<IxlaLixGetPatientSelectListResponse>> GetPatientSelectListAsync(IxlaLixGetPatientSelectListParams request)
        {
            if (request.SecretKey != null)
            {
                // Dashes are stripped before matching, so "AB-CD" and "ABCD" find the same stored
                // key. The secretary-doctor conditions below compare request.SecretKey unchanged.
                var secretKey = request.SecretKey.Replace("-", "");
                // Tells whether the key belongs to a clinic. When it does not, the custom
                // secretary ids below are matched on the office's key instead.
                bool isClinic = await _context.Clinics.AnyAsync(x => x.AccountingSecretKey == secretKey);

                // Loads three things for the calling user. First, the custom ids the user holds at
                // this center. Second, a one-item secretary list built from the user's first
                // secretary-doctor link, pairing that clinic's name with the doctor whose clinic
                // matches SecretKey. Third, whether any of the user's secretary-doctor links is at
                // a clinic with this key. AsSplitQuery lets EF Core load these collections with
                // separate SQL statements instead of one wide join.
                var x = await _context.Users
                .AsSplitQuery()
                .Where(x => x.NationalCode == request.NationalCode)
                .Select(r => new
                {
                    PersonnelIds = r.CustomSecretaryIds.Where(x => isClinic ? x.Clinic.AccountingSecretKey == secretKey : x.Office.AccountingSecretKey == secretKey).Select(x => x.CustomId).ToList(),
                    ClinicIds = r.SecretaryDoctors.Any() ? new List<IxlaLixGetPatientSelectListResponse.SecretaryDto.SecretaryClinic> { new IxlaLixGetPatientSelectListResponse.SecretaryDto.SecretaryClinic { ClinicName = r.SecretaryDoctors.FirstOrDefault().Clinic.Name, DoctorName = $"دکتر {r.SecretaryDoctors.Where(x => x.Clinic.AccountingSecretKey == request.SecretKey).Select(x => x.Doctor.User.Gender.GetNamePrefix()).FirstOrDefault() ?? ""} {r.SecretaryDoctors.Where(x => x.Clinic.AccountingSecretKey == request.SecretKey).Select(x => x.Doctor.User.FirstName).FirstOrDefault() ?? ""} {r.SecretaryDoctors.Where(x => x.Clinic.AccountingSecretKey == request.SecretKey).Select(x => x.Doctor.User.LastName).FirstOrDefault() ?? ""}" } } : null,
                    IsDoctorWorkerSecretary = r.SecretaryDoctors.Any(x => x.Clinic.AccountingSecretKey == request.SecretKey)
                }).FirstOrDefaultAsync();

                // The conditional operator binds looser than &&. The first branch therefore keeps
                // every registration at the clinic with this key. The second branch requires a
                // creator custom id at the same clinic and office that is among the caller's ids,
                // a patient national code equal to SearchKey, and a creation date of today.
                // SecretaryData reuses the caller's list when it was built. Otherwise it is filled
                // from the registration's office title and doctor.
                return await _context.CenterPatients
                .AsSplitQuery()
                .Where(r =>
                    x.IsDoctorWorkerSecretary && x.ClinicIds != null ? r.Clinic.AccountingSecretKey == request.SecretKey : r.Creator.CustomSecretaryIds.Any(c => c.ClinicId == r.ClinicId && c.OfficeId == r.OfficeId && x.PersonnelIds.Contains(c.CustomId)) &&
                    r.Patient.User.NationalCode == request.SearchKey &&
                    r.CreateDate.Date == DateTime.Now.Date
                )
                .Select(r => new IxlaLixGetPatientSelectListResponse
                {
                    PatientName = r.Patient.User.FirstName + " " + r.Patient.User.LastName,
                    FatherName = r.Patient.User.FatherName,
                    NationalCode = r.Patient.User.NationalCode,
                    BirthDate = r.Patient.User.BirthDate,
                    InsuranceType = r.Patient.InsuranceId,
                    InsuranceName = r.Patient.Insurance.Name,
                    InsuranceNumber = r.Patient.BookLetNumber,
                    Sex = r.Patient.User.Gender,
                    Description = r.Patient.Comment,
                    IranianCitizen = r.Patient.IranianCitizen,
                    MaritalStatus = r.Patient.MaritalStatus.Title,
                    Age = r.Patient.User.BirthDate != null ? r.Patient.User.BirthDate.GetCustomAge(r.CreateDate) : "",
                    Mobile = r.Patient.User.PhoneNumber,
                    PhoneNumber = r.Patient.User.Mobile,
                    PatientId = r.Id,
                    IsDoctorWorkerSecretary = x.IsDoctorWorkerSecretary,
                    SecretaryData = x.ClinicIds != null ? x.ClinicIds :
                    new IxlaLixGetPatientSelectListResponse.SecretaryDto
                    {
                        ClinicName = r.Office.Title,
                        DoctorName = $"دکتر {r.Doctor.User.Gender.GetNamePrefix()} {r.Doctor.User.FirstName} {r.Doctor.User.LastName}"
                    },
                    Id = r.Patient.IranianCitizen == false && r.Patient.Country != null ? r.Patient.Country.TafsiliId != null ? r.Patient.Country.TafsiliId.ToString() : r.Patient.Country.TightId.ToString() : r.Patient.User.NationalCode,
                })
                .ToListAsync();
            }
            else
                return new List<IxlaLixGetPatientSelectListResponse>();
        }

        /// <summary>
        /// Creates a patient for the national code and returns the new patient's id. An existing
        /// user with a patient causes a BadRequestException. An existing user without one gets a
        /// new patient whose SMS and home phones are the user's mobile. Otherwise a new user is
        /// created with the patient attached. The user name is the national code, and the password
        /// is stored as a SHA-256 hash.
        /// </summary>
        public async Task<int> CreatePatientAsync(IxlaLixCreatePatientDto request)
        {
            // Only Id and Mobile are loaded, since the patient record needs nothing else from the
            // user.
            var dbUser = await _context.Users.Where(x => x.NationalCode == request.NationalCode).Select(x => new { x.Id, x.Mobile }).FirstOrDefaultAsync();
            if (dbUser != null)
            {
                // The check is on UserId, so a second patient is never added here for a user who
                // already has one.
                if (await _context.Patients.AnyAsync(x => x.UserId == dbUser.Id))
                {
                    throw new BadRequestException("اطلاعات شما قبلا در سامانه به ثبت رسیده است");
                }
                else
                {
                    var patient = new Patient
                    {
                        UserId = dbUser.Id,
                        SmsPhone = dbUser.Mobile,
                        HomePhone = dbUser.Mobile
                    };
                    _context.Patients.Add(patient);
                    // The patient's Id is read after saving, once the database has assigned it.
                    await _context.SaveChangesAsync();

                    return patient.Id;
                }
            }
            else
            {
                // The patient is added through the Patients navigation collection. Saving the user
                // inserts both rows and links the patient to the new user.
                var user = new User
                {
                    FirstName = request.FirstName,
                    LastName = request.LastName,
                    NationalCode = request.NationalCode,
                    PhoneNumber = request.Mobile,
                    Mobile = request.Mobile,
                    UserName = request.NationalCode,
                    Password = request.Password.CreateSha256Hash(),
                    UniqueId = Guid.NewGuid(),
                    Patients = new List<Patient>()
                {
                    new Patient{ SmsPhone = request.Mobile,HomePhone = request.Mobile}
                },
                    FatherName = null,
                    LastActivity = DateTimeOffset.Now,
                    LastLogin = DateTime.Now,
                };
                _context.Users.Add(user);
                await _context.SaveChangesAsync();

                // The patient is the only item placed in Patients above, so First returns it with
                // the Id filled in by the save.
                return user.Patients.First().Id;
            }
        }
        /// <summary>
        /// Resolves a secret key to the office and the clinic that hold it, with one query per
        /// table. CenterId takes the clinic's UniqeId when a clinic matches, otherwise the
        /// office's.
        /// </summary>
        public async Task<BaseCenterDto> GetPatientSecretKeyAsync(string SecretKey)
        {
            var office = await _context.Offices.Where(x => x.AccountingSecretKey == SecretKey).Select(x => new { x.Id, x.UniqeId }).FirstOrDefaultAsync();
            var clinic = await _context.Clinics.Where(x => x.AccountingSecretKey == SecretKey).Select(x => new { x.Id, x.UniqeId }).FirstOrDefaultAsync();

            // Both ids are set when both tables hold the key. The null-conditional leaves an id
            // null when its table has no match.
            var baseCenter = new BaseCenterDto
            {
                OfficeId = office?.Id,
                ClinicId = clinic?.Id,
                CenterId = clinic != null ? clinic.UniqeId.ToString() : office.UniqeId.ToString()
            };

            return baseCenter;
        }
    }
}
