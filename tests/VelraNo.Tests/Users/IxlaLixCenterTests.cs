/*
 * Exercises the IxlaLix-facing service against the shared Users fixture: centers and their keys,
 * departments, appointments and their cleanup, doctor and center select lists, a secretary's
 * patients, and doctors with coming shifts. Each test builds its own clinic, doctor and patient
 * through the private helpers and saves every row through fixture.SaveAsync. It then opens a scope
 * and gets the service through IxlaLixPatientTests.Service. The helpers fill the fields the
 * responses are checked against, so the names, place names, visit length and coordinates expected
 * in the asserts come from them.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.DTOs.Requests.Departmetns;
using VelraNo.Application.DTOs.Requests.IxlaLix;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.CustomId;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using static VelraNo.Tests.Users.IxlaLixPatientTests;

namespace VelraNo.Tests.Users;

[Collection("Users")]
public class IxlaLixCenterTests(UsersFixture fixture)
{
    /// <summary>
    /// Every clinic gets a new UniqeId and a Code() value as its AccountingSecretKey, which is the
    /// key the tests later pass as SecretKey. The fixed city Qom in state QomState, the address,
    /// the UniCode and the point feed the address and map assertions.
    /// </summary>
    private Task<Clinic> ClinicAsync(string website = null, string phone = null) => fixture.SaveAsync(new Clinic
    {
        Name = "center " + Code(), UniqeId = Guid.NewGuid(), AccountingSecretKey = Code(), Website = website, PrimaryPhoneNumber = phone,
        ClinicManager = "Dr Manager", Address = "Main st", UniCode = "12", Location = new VelraNo.Domain.Common.GeoPoint { X = 51.4, Y = 35.7 },
        City = new City { Name = "Qom", State = new State { Name = "QomState", Organization = new Organization { Name = "o" } } }
    });

    /// <summary>
    /// Builds the doctor Reza Kia, male, with expertise heart and a 15-minute visit; when a
    /// department is given, he is also linked to it.
    /// </summary>
    private Task<Doctor> DoctorAsync(Department department = null) => fixture.SaveAsync(new Doctor
    {
        MedicalSystemCode = "55", DurationOfVisit = 15, Bio = "bio", ShowInOnlineReserveTime = true, Expertise = new Expertise { Title = "heart" },
        User = new User { FirstName = "Reza", LastName = "Kia", NationalCode = Code(), Mobile = "0912" + Code()[..7], Gender = Shared.AppEnums.Gender.Male },
        DoctorDepartments = department is null ? [] : [new DoctorDepartment { DepartmentId = department.Id }]
    });

    private Task<Patient> PatientAsync() => fixture.SaveAsync(new Patient { User = new User { FirstName = "Sara", LastName = "Ahmadi", NationalCode = Code() } });

    [Fact]
    public async Task The_ixlalix_centers_are_listed_with_their_licence_details_and_active_reserve_times()
    {
        // The first clinic has a website and a phone; the second has another website and no phone,
        // and it must not appear among the listed centers.
        var clinic = await ClinicAsync("dr.ixlalix.ir", "02133445566");
        var other = await ClinicAsync("other.ir");
        // A province and city carrying the clinic's names are saved so that the city lookup can
        // resolve, and the city_id check below expects a value other than 0.
        await fixture.SaveAsync(new IranProvince { Name = "QomState", Cities = [new IranCity { Name = "Qom" }] });
        await fixture.SaveAsync(new DoctorReserveTime { ClinicId = clinic.Id, Date = DateTime.Today, Time = new TimeSpan(8, 0, 0) });
        // The 9 o'clock time is inactive, so only 8 and 10 appear among the reception hours.
        await fixture.SaveAsync(new DoctorReserveTime { ClinicId = clinic.Id, Date = DateTime.Today, Time = new TimeSpan(9, 0, 0), IsActive = false });
        await fixture.SaveAsync(new DoctorReserveTime { ClinicId = clinic.Id, Date = DateTime.Today, Time = new TimeSpan(10, 0, 0) });
        using var scope = fixture.Scope();

        var centers = await IxlaLixPatientTests.Service(scope).GetDoctors();
        var center = Assert.Single(centers, x => x.sap_code == clinic.UniqeId.ToString());
        Assert.DoesNotContain(centers, x => x.sap_code == other.UniqeId.ToString());
        // From the phone 02133445566, the three-digit prefix 021 gives tel_ext, and the same
        // prefix with its leading zero replaced by +98 gives telext +9821.
        Assert.Equal(("Dr Manager", clinic.Name, "021", "+9821", "02133445566", "QomState"), (center.DoctorName, center.desc, center.tel_ext, center.telext, center.phone, center.province_id));
        // Address and Location are built from the state and city names together with fixed Persian
        // text.
        Assert.Equal(("ایران، استان QomState", "QomState,Qom,ایران"), (center.address, center.Location));
        Assert.NotEqual("0", center.city_id);
        Assert.Equal([new TimeSpan(8, 0, 0), new TimeSpan(10, 0, 0)], center.ReceptionInfoHours.Select(x => x.Time.Value));
    }

    [Fact]
    public async Task A_secret_key_gives_the_center_its_id_and_its_departments_by_name_and_a_doctors_national_code_the_keys_of_the_doctors_centers()
    {
        var clinic = await ClinicAsync();
        var heart = await fixture.SaveAsync(new Department { Title = "heart care", ClinicId = clinic.Id });
        await fixture.SaveAsync(new Department { Title = "eyes", ClinicId = clinic.Id });
        var doctor = await DoctorAsync(heart);
        using var scope = fixture.Scope();
        var service = IxlaLixPatientTests.Service(scope);

        // An unknown key yields null from GetCenterId but an InvalidOperationException from
        // GetDepartmentAsync below.
        Assert.Equal(clinic.UniqeId, await service.GetCenterId(clinic.AccountingSecretKey));
        Assert.Null(await service.GetCenterId("no such key"));
        var center = await service.GetPatientSecretKeyAsync(clinic.AccountingSecretKey);
        Assert.Equal((clinic.Id, (int?)null, clinic.UniqeId.ToString()), (center.ClinicId, center.OfficeId, center.CenterId));
        Assert.Equal(2, (await service.GetDepartmentAsync(new IxlaLixGetDepartmentsParams { SecretKey = clinic.AccountingSecretKey })).Count());
        // The name filter matches part of a title, so heart finds heart care and not eyes.
        Assert.Equal(heart.Id, Assert.Single(await service.GetDepartmentAsync(new IxlaLixGetDepartmentsParams { SecretKey = clinic.AccountingSecretKey, Name = "heart" })).Id);
        await Assert.ThrowsAsync<InvalidOperationException>(() => service.GetDepartmentAsync(new IxlaLixGetDepartmentsParams { SecretKey = "no such key" }));
        // The doctor is tied to the clinic only through the heart department, and his national
        // code yields that clinic's secret key.
        Assert.Equal([clinic.AccountingSecretKey], await service.GetCentersByDoctor(doctor.User.NationalCode));
    }

    [Fact]
    public async Task A_centers_appointments_are_read_by_its_key_and_filtered_by_patient_and_date_and_none_without_a_key()
    {
        var clinic = await ClinicAsync();
        var doctor = await DoctorAsync();
        var patient = await PatientAsync();
        var day = new DateTime(2031, 3, 1);
        // The first appointment has the patient and is paid by IxlaLix; the second, two days
        // later, has no patient.
        var first = await fixture.SaveAsync(new DoctorReserveTime { ClinicId = clinic.Id, DoctorId = doctor.Id, PatientId = patient.Id, Date = day, Time = new TimeSpan(8, 0, 0), PaidByIxlaLix = true });
        await fixture.SaveAsync(new DoctorReserveTime { ClinicId = clinic.Id, DoctorId = doctor.Id, Date = day.AddDays(2) });
        using var scope = fixture.Scope();
        var service = IxlaLixPatientTests.Service(scope);

        Assert.Equal(2, (await service.GetCenterAppointmentsAsync(new IxlaLixGetCenterAppointmentParams { CenterSecretKey = clinic.AccountingSecretKey })).List.Count);
        var one = Assert.Single((await service.GetCenterAppointmentsAsync(new IxlaLixGetCenterAppointmentParams { CenterSecretKey = clinic.AccountingSecretKey, NationalCodePatient = patient.User.NationalCode })).List);
        Assert.Equal((first.Id, "Reza Kia", doctor.User.NationalCode, "Sara Ahmadi", true), (one.AppointmentId, one.DoctorFullName, one.DoctorNationalCode, one.PatientFullName, one.IsPaid));
        // A From one day after the first appointment keeps only the later one, and an UpTo on the
        // first day keeps only the first, so UpTo includes its own day.
        Assert.Single((await service.GetCenterAppointmentsAsync(new IxlaLixGetCenterAppointmentParams { CenterSecretKey = clinic.AccountingSecretKey, From = DateOnly.FromDateTime(day.AddDays(1)) })).List);
        Assert.Single((await service.GetCenterAppointmentsAsync(new IxlaLixGetCenterAppointmentParams { CenterSecretKey = clinic.AccountingSecretKey, UpTo = DateOnly.FromDateTime(day) })).List);
        // Without a center key the list is null rather than empty.
        Assert.Null((await service.GetCenterAppointmentsAsync(new IxlaLixGetCenterAppointmentParams())).List);
    }

    [Fact]
    public async Task A_patients_appointments_list_one_row_per_group_and_name_the_centers_and_doctors_they_had()
    {
        var clinic = await ClinicAsync();
        var doctor = await DoctorAsync();
        var patient = await PatientAsync();
        var group = Guid.NewGuid();
        // Two reservations share one GroupId on 1 March and a third, on 2 March, is marked as
        // received, so three rows give two appointments.
        await fixture.SaveAsync(new DoctorReserveTime { ClinicId = clinic.Id, DoctorId = doctor.Id, PatientId = patient.Id, Date = new DateTime(2031, 3, 1), GroupId = group });
        await fixture.SaveAsync(new DoctorReserveTime { ClinicId = clinic.Id, DoctorId = doctor.Id, PatientId = patient.Id, Date = new DateTime(2031, 3, 1), GroupId = group });
        await fixture.SaveAsync(new DoctorReserveTime { ClinicId = clinic.Id, DoctorId = doctor.Id, PatientId = patient.Id, Date = new DateTime(2031, 3, 2), Reception = true });
        await fixture.SaveAsync(new CenterPatient { PatientId = patient.Id, ClinicId = clinic.Id });
        using var scope = fixture.Scope();
        var service = IxlaLixPatientTests.Service(scope);

        var appointments = (await service.GetPatientAppointmentsAsync(new IxlaLixGetPatientAppointmentParams { PatientId = patient.Id, CenterSecretKey = clinic.AccountingSecretKey })).List;
        // Appointments come newest first, and IsVisited follows the Reception flag: true for 2
        // March and false for the grouped 1 March rows.
        Assert.Equal([(new DateOnly(2031, 3, 2), true), (new DateOnly(2031, 3, 1), false)], appointments.Select(x => (x.Date, x.IsVisited)));
        Assert.Equal((clinic.Name, "Reza Kia", "Sara Ahmadi"), (appointments[0].CenterName, appointments[0].DoctorFullName, appointments[0].PatientFullName));
        // The keys are compared after Distinct, so repeats of the same center key do not fail the
        // check.
        Assert.Equal([clinic.AccountingSecretKey], (await service.GetCentersForPatientAsync(new IxlaLixGetCentersForPatientParams { NationalCode = patient.User.NationalCode })).Distinct());
        Assert.Equal([doctor.User.NationalCode], await service.GetDoctorsForPatientAsync(new IxlaLixGetDoctorsForPatientParams { NationalCode = patient.User.NationalCode }));
    }

    [Fact]
    public async Task Paying_marks_an_appointment_paid_and_the_cleaner_removes_only_old_unpaid_ixlalix_appointments()
    {
        var clinic = await ClinicAsync();
        // Rows created thirty minutes ago count as old for the cleaner, while a row created now
        // does not.
        var old = DateTime.UtcNow.AddMinutes(-30);
        var unpaid = await fixture.SaveAsync(new DoctorReserveTime { ClinicId = clinic.Id, Date = DateTime.Today, CreatedByIxlaLix = true, CreateDate = old });
        var paid = await fixture.SaveAsync(new DoctorReserveTime { ClinicId = clinic.Id, Date = DateTime.Today, CreatedByIxlaLix = true, CreateDate = old });
        var recent = await fixture.SaveAsync(new DoctorReserveTime { ClinicId = clinic.Id, Date = DateTime.Today, CreatedByIxlaLix = true, CreateDate = DateTime.UtcNow });
        // This row was not created by IxlaLix, so the cleaner must leave it even though it is old
        // and unpaid.
        var own = await fixture.SaveAsync(new DoctorReserveTime { ClinicId = clinic.Id, Date = DateTime.Today, CreateDate = old });
        using var scope = fixture.Scope();
        var service = IxlaLixPatientTests.Service(scope);

        // Paying must happen before the cleaner runs; otherwise the paid row would be just as old
        // and unpaid as the one that is removed.
        await service.UpdatePaidByIxlaLixReserveTimeV2Async(new IxlaLixUpdateReserveTimeDto { ReserveTimeId = paid.Id, IsPaid = true });
        await service.ExpiredAppointmentCleanerAsync();

        var left = await fixture.Context(scope).DoctorReserveTimes.Where(x => x.ClinicId == clinic.Id).Select(x => x.Id).ToListAsync();
        // Of the four rows, only the old unpaid IxlaLix one is gone. The ids are sorted on both
        // sides because the query sets no order.
        Assert.Equal(new[] { paid.Id, recent.Id, own.Id }.Order(), left.Order());
        Assert.DoesNotContain(unpaid.Id, left);
    }

    [Fact]
    public async Task A_doctor_is_listed_with_the_centers_services_city_and_gender_of_his_departments()
    {
        var clinic = await ClinicAsync();
        var department = await fixture.SaveAsync(new Department { Title = "d", ClinicId = clinic.Id });
        var doctor = await DoctorAsync(department);
        // The service detail's Type 1 comes back in the listed service together with the clinic's
        // UniqeId.
        await fixture.SaveAsync(new DoctorCenterService { DoctorId = doctor.Id, ClinicId = clinic.Id, ServiceDetail = new ServiceDetail { Title = "echo", Type = "1" } });
        using var scope = fixture.Scope();

        var listed = (await IxlaLixPatientTests.Service(scope).GetDoctorSelectList()).Single(x => x.DoctorId == doctor.Id);
        // DayVisitTime carries the doctor's DurationOfVisit of 15, and Gender carries the enum's
        // integer value.
        Assert.Equal((clinic.UniqeId, "Qom", "QomState", "heart", (int)Shared.AppEnums.Gender.Male, 15), (Assert.Single(listed.CenterId), listed.CityName, listed.StateName, listed.ExpertiseName, listed.Gender, listed.DayVisitTime));
        Assert.Equal(new("echo", "1", clinic.UniqeId), Assert.Single(listed.Services));
    }

    [Fact]
    public async Task A_patients_centers_of_the_next_five_days_with_a_doctor_are_listed_with_address_and_map_point()
    {
        var clinic = await ClinicAsync();
        var department = await fixture.SaveAsync(new Department { Title = "d", ClinicId = clinic.Id });
        var doctor = await DoctorAsync(department);
        var patient = await PatientAsync();
        // Only the reservation two days ahead lies within the next five days; the other one is
        // nine days ahead.
        await fixture.SaveAsync(new DoctorReserveTime { ClinicId = clinic.Id, PatientId = patient.Id, Date = DateTime.Today.AddDays(2) });
        await fixture.SaveAsync(new DoctorReserveTime { ClinicId = clinic.Id, PatientId = patient.Id, Date = DateTime.Today.AddDays(9) });
        using var scope = fixture.Scope();
        var service = IxlaLixPatientTests.Service(scope);

        var center = Assert.Single(await service.GetCenterSelectListAsync(new IxlaLixGetCenterSelectListParams { NationalCode = patient.User.NationalCode, DoctorNationalCode = doctor.User.NationalCode }));
        // The stored point X 51.4, Y 35.7 comes back as Lon 51.4 and Lat 35.7, and Location joins
        // the address and UniCode as Main st -12.
        Assert.Equal((clinic.Name, clinic.AccountingSecretKey, clinic.UniqeId, 35.7, 51.4), (center.CenterName, center.SecretKey, center.CenterId, center.GeoLocation.Lat, center.GeoLocation.Lon));
        Assert.Equal(("Qom", "Main st -12"), (center.Address.City, center.Address.Location));
        // A doctor code other than this doctor's is expected to list no center.
        Assert.Empty(await service.GetCenterSelectListAsync(new IxlaLixGetCenterSelectListParams { NationalCode = patient.User.NationalCode, DoctorNationalCode = Code() }));
    }

    [Fact]
    public async Task A_patients_coming_reserve_with_a_clinic_doctor_is_listed_with_its_invoice_payment_and_billed_services()
    {
        var clinic = await ClinicAsync();
        var department = await fixture.SaveAsync(new Department { Title = "d", ClinicId = clinic.Id });
        var doctor = await DoctorAsync(department);
        var patient = await PatientAsync();
        var consult = new ConsultationService { Title = "online visit" };
        // The consultation service is saved through the ServiceDoctor link, so consult.Id is
        // already set when the checkout detail below uses it.
        await fixture.SaveAsync(new ServiceDoctor { DoctorId = doctor.Id, Service = consult, ConsultationType = Shared.AppEnums.ConsultationType.First });
        var reception = await fixture.SaveAsync(new Reception { PatientId = patient.Id, CreatorId = patient.UserId, ClinicId = clinic.Id });
        var invoice = new Invoice
        {
            ReceptionId = reception.Id, PaymentMethod = "gateway",
            InvoiceInqueryResults = [new InvoiceInqueryResult { TransactionNumber = "T1", FinalAmount = 1000, TaxAmount = 90, PaymentType = Shared.AppEnums.InvoicePaymentType.Online }],
            CheckoutDetails = [new CheckoutDetail { ServiceId = consult.Id, Price = 1000 }]
        };
        // Only the reservation for tomorrow is coming; the one from two hours ago is past and must
        // not be listed.
        var reserve = await fixture.SaveAsync(new DoctorReserveTime { ClinicId = clinic.Id, PatientId = patient.Id, Date = DateTime.Now.AddDays(1), Invoice = invoice });
        await fixture.SaveAsync(new DoctorReserveTime { ClinicId = clinic.Id, PatientId = patient.Id, Date = DateTime.Now.AddHours(-2) });
        using var scope = fixture.Scope();

        var row = Assert.Single(await IxlaLixPatientTests.Service(scope).GetDoctorSelectListAsync(new IxlaLixGetDoctorSelectListParams { NationalCode = patient.User.NationalCode, DoctorNationalCode = doctor.User.NationalCode }));
        Assert.Equal((reserve.Id, "دکتر آقای Reza Kia", doctor.User.NationalCode, consult.Id, false), (row.ReserveTimeId, row.DoctorName, row.NationalCode, row.ServiceId, row.IsDone));
        // The invoice is identified by its UniqeId, FinalAmount and TaxAmount map to FinalPrice
        // and Tax, and the online payment type gets its Persian title.
        Assert.Equal((invoice.UniqeId, "gateway", "T1", 1000L, 90L, "درگاه اینترنتی"), (row.Invoice.Id, row.Invoice.PaymentMethod, row.Invoice.Payments.TransactionNumber, row.Invoice.Payments.FinalPrice, row.Invoice.Payments.Tax, row.Invoice.Payments.PaymentTypeTitle));
        // The checkout detail stores the consultation's numeric id but is returned with the
        // consultation's UniqeId.
        Assert.Equal((consult.UniqeId, "online visit", 1000L), (Assert.Single(row.CheckoutDetails).ServiceId, row.CheckoutDetails[0].ServiceName, row.CheckoutDetails[0].ServicePrice));
    }

    [Fact]
    public async Task A_secretary_lists_the_patients_she_registered_today_by_code_and_a_doctors_secretary_all_of_the_clinics_patients()
    {
        var clinic = await ClinicAsync();
        var secretary = await fixture.SaveAsync(new User { FirstName = "Mina", NationalCode = Code() });
        // Custom secretary id 77 registers her in this clinic.
        await fixture.SaveAsync(new CustomSecretaryId { SecretaryId = secretary.Id, CustomId = 77, ClinicId = clinic.Id });
        var patient = await fixture.SaveAsync(new Patient
        {
            Comment = "note", BookLetNumber = "B1", IranianCitizen = false, Country = new Country { Name = "Iraq", TafsiliId = 555 },
            User = new User { FirstName = "Sara", LastName = "Ahmadi", FatherName = "Ali", NationalCode = Code(), BirthDate = DateTime.Today.AddYears(-30) }
        });
        // Only this center patient was created by the secretary; the other one below has another
        // creator and another national code.
        var registered = await fixture.SaveAsync(new CenterPatient { PatientId = patient.Id, ClinicId = clinic.Id, CreatorId = secretary.Id });
        var other = await fixture.SaveAsync(new CenterPatient { Patient = new Patient { User = new User { FirstName = "o", NationalCode = Code() } }, ClinicId = clinic.Id, Creator = new User { FirstName = "r", NationalCode = Code() } });
        using var scope = fixture.Scope();
        var service = IxlaLixPatientTests.Service(scope);
        var request = new IxlaLixGetPatientSelectListParams { SecretKey = clinic.AccountingSecretKey, NationalCode = secretary.NationalCode, SearchKey = patient.User.NationalCode };

        var row = Assert.Single(await service.GetPatientSelectListAsync(request));
        // BookLetNumber maps to InsuranceNumber, Comment to Description, the country's TafsiliId
        // 555 to Id as text, and a birth date 30 years back to the age text. At this point she is
        // not yet a doctor's secretary.
        Assert.Equal(("Sara Ahmadi", "Ali", "B1", "note", false, "30 سال", "555", false), (row.PatientName, row.FatherName, row.InsuranceNumber, row.Description, row.IranianCitizen, row.Age, row.Id, row.IsDoctorWorkerSecretary));
        Assert.IsType<IxlaLixGetPatientSelectListResponse.SecretaryDto>(row.SecretaryData);
        // Without the secret key nothing is listed.
        Assert.Empty(await service.GetPatientSelectListAsync(new IxlaLixGetPatientSelectListParams { NationalCode = secretary.NationalCode }));

        var doctor = await DoctorAsync();
        // Once she is a doctor's secretary in the clinic, the same request lists both center
        // patients, including the one she did not register and that does not match the search key.
        await fixture.SaveAsync(new DoctorsSecretary { DoctorId = doctor.Id, SecretaryId = secretary.Id, ClinicId = clinic.Id });
        var all = await service.GetPatientSelectListAsync(request);
        // PatientId here is the center patient's id.
        Assert.Equal(new[] { registered.Id, other.Id }.Order(), all.Select(x => x.PatientId).Order());
        Assert.All(all, x => Assert.True(x.IsDoctorWorkerSecretary));
        var data = Assert.Single(Assert.IsType<List<IxlaLixGetPatientSelectListResponse.SecretaryDto.SecretaryClinic>>(all[0].SecretaryData));
        // SecretaryData becomes one entry per clinic and doctor, with the doctor's name under the
        // Persian title prefix.
        Assert.Equal((clinic.Name, "دکتر آقای Reza Kia"), (data.ClinicName, data.DoctorName));
    }

    [Fact]
    public async Task An_online_doctor_is_listed_with_the_clinics_and_departments_where_he_has_coming_shifts()
    {
        var clinic = await ClinicAsync();
        var shifted = await fixture.SaveAsync(new Department { Title = "shifted", ClinicId = clinic.Id });
        var idle = await fixture.SaveAsync(new Department { Title = "idle", ClinicId = clinic.Id });
        var doctor = await DoctorAsync(shifted);
        // The national code gets a leading 1 and is written to the Users row by the
        // ExecuteUpdateAsync below, because changing doctor.User only alters the object in memory.
        doctor.User.NationalCode = "1" + Code()[1..];
        await fixture.SaveAsync(new DoctorDepartment { DoctorId = doctor.Id, DepartmentId = idle.Id });
        using (var save = fixture.Scope())
        {
            var context = fixture.Context(save);
            await context.Users.Where(x => x.Id == doctor.UserId).ExecuteUpdateAsync(x => x.SetProperty(u => u.NationalCode, doctor.User.NationalCode));
        }
        var tomorrow = DateTime.Today.AddDays(1);
        // A single shift tomorrow in the shifted department, with an 8 to 9 range whose person is
        // the doctor, is what makes the doctor and that department appear.
        await fixture.SaveAsync(new CenterDoctorShift
        {
            DepartmentId = shifted.Id, StartDate = tomorrow, EndDate = tomorrow,
            Ranges = [new CenterDoctorShiftRange { Date = tomorrow, StartTime = new TimeSpan(8, 0, 0), EndTime = new TimeSpan(9, 0, 0), Persons = [new CenterDoctorShiftRangePeron { DoctorId = doctor.Id }] }]
        });
        using var scope = fixture.Scope();

        // CodeMeli is an int, so the doctor is picked out by parsing his national code.
        var listed = (await IxlaLixPatientTests.Service(scope).GetDoctorConferenceAsync()).Single(x => x.CodeMeli == int.Parse(doctor.User.NationalCode));
        Assert.Equal(("Reza Kia", "p"), (listed.FullName, listed.ApplicationsDictionariesCalendarType));
        var center = Assert.Single(listed.ServiceCenters);
        Assert.Equal((clinic.Id, clinic.Name), (center.CenterCode, center.CenterName));
        // Only the shifted department is listed as a service, because idle has no shift.
        Assert.Equal(shifted.Id, Assert.Single(center.Services).DepartmentCode);
    }
}
