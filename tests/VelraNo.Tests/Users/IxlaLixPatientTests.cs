/*
 * Tests the patient-facing IxlaLixService: login, creating patients, reading a patient alone or
 * within a center, reception summaries and details, medical records, and files fetched from a file
 * store. Each test saves its own patients, clinics and doctors through the Users fixture, using
 * random ten-digit national codes from Code so its rows don't collide with other tests. It then
 * calls the service through a scope and compares the results with the saved values. Centers are
 * named by the clinic's UniqeId, either bare or prefixed "c_". The file test points the host at a
 * Loopback server and checks the request it recorded.
 */
using System.Security.Cryptography;
using System.Text;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.IxlaLix;
using VelraNo.Application.DTOs.Responses.Allergies;
using VelraNo.Application.DTOs.Responses.Disease;
using VelraNo.Application.DTOs.Responses.VitalSign;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Infrastructure.Services;
using VelraNo.Tests.ExternalServices;

namespace VelraNo.Tests.Users;

/// <summary>
/// The fixture is shared with the other "Users" tests, so rows are kept apart by fresh codes and
/// clinics, not by an empty database.
/// </summary>
[Collection("Users")]
public class IxlaLixPatientTests(UsersFixture fixture)
{
    /// <summary>
    /// One Random serves every call to Code in this class.
    /// </summary>
    private static readonly Random Numbers = new();

    /// <summary>
    /// NextInt64's upper bound is exclusive, so codes run from 1000000000 to 9999999998: always ten
    /// digits, never a leading zero.
    /// </summary>
    public static string Code() => Numbers.NextInt64(1_000_000_000, 9_999_999_999).ToString();

    /// <summary>
    /// Resolves the interface and casts to the concrete IxlaLixService so tests can call it
    /// directly; the cast throws if another type is registered.
    /// </summary>
    public static IxlaLixService Service(IServiceScope scope) => (IxlaLixService)scope.ServiceProvider.GetRequiredService<IIxlaLixService>();

    /// <summary>
    /// Saves a patient whose user has the given or a random national code and a Guid user name that
    /// can't clash, plus a fixed name, mobile, email and Female gender that later tests compare
    /// against.
    /// </summary>
    private Task<Patient> PatientAsync(string nationalCode = null, string password = null) => fixture.SaveAsync(new Patient
    {
        User = new User { FirstName = "Sara", LastName = "Ahmadi", NationalCode = nationalCode ?? Code(), UserName = Guid.NewGuid().ToString(), Password = password, Mobile = "09120000000", Email = "s@a.ir", Gender = Shared.AppEnums.Gender.Female }
    });

    [Fact]
    public async Task A_patient_logs_in_with_user_name_and_password_persian_digits_read_as_latin_and_a_wrong_password_is_refused()
    {
        var code = Code();
        // The user name is the ten-digit code, and the password is written with CreateSha256Hash.
        var patient = await fixture.SaveAsync(new Patient { User = new User { FirstName = "p", UserName = code, Password = "pass1".CreateSha256Hash() } });
        using var scope = fixture.Scope();

        // Each Latin digit is shifted onto the Persian digits starting at '۰', e.g. '4' becomes
        // '۴'; the padded Persian name must still find the patient.
        var persianName = string.Concat(code.Select(c => (char)('۰' + (c - '0'))));
        Assert.Equal(patient.Id, (await Service(scope).PatientLoginAsync(new IxlaLixLoginDto { Username = $" {persianName} ", Password = "pass1" })).Id);
        // The right name with a wrong password is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).PatientLoginAsync(new IxlaLixLoginDto { Username = code, Password = "pass2" }));
    }

    [Fact]
    public async Task Two_patients_made_with_one_password_are_stored_as_two_values_and_log_in_as_does_one_stored_as_plain_sha256()
    {
        using var scope = fixture.Scope();
        var codes = new[] { Code(), Code() };
        var ids = new List<int>();
        // CreatePatientAsync returns the new patient's id; both patients get the password "same".
        foreach (var code in codes)
            ids.Add(await Service(scope).CreatePatientAsync(new IxlaLixCreatePatientDto { FirstName = "Ali", NationalCode = code, Mobile = "09121111111", Password = "same" }));
        // This patient's password is upper-case SHA-256 hex of the UTF-8 bytes, written straight
        // to the row.
        var legacy = await fixture.SaveAsync(new Patient { User = new User { FirstName = "p", UserName = Code(), Password = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("same"))) } });

        // Passwords are read through Patients.User for exactly the two ids created above.
        var stored = await fixture.Context(scope).Patients.Where(x => ids.Contains(x.Id)).Select(x => x.User.Password).ToListAsync();
        Assert.NotEqual(stored[0], stored[1]);
        // Zip pairs each code with the id made from it, since the national code becomes the user
        // name; the directly saved patient is appended, so all three log in with "same" and must
        // return their own id.
        foreach (var (name, id) in codes.Zip(ids).Append((legacy.User.UserName, legacy.Id)))
            Assert.Equal(id, (await Service(scope).PatientLoginAsync(new IxlaLixLoginDto { Username = name, Password = "same" })).Id);
    }

    [Fact]
    public async Task Creating_a_patient_adds_user_and_patient_or_a_patient_to_a_known_user_and_refuses_a_known_patient()
    {
        using var scope = fixture.Scope();
        var code = Code();

        // CratePatientAsync creates the user and patient together; the national code also becomes
        // the user name, and the mobile is kept as SmsPhone.
        var id = await Service(scope).CratePatientAsync(new IxlaLixCreatePatientDto { FirstName = "Ali", LastName = "Rad", NationalCode = code, Mobile = "09121111111", Password = "pw" });
        var created = await fixture.Context(scope).Patients.Include(x => x.User).SingleAsync(x => x.Id == id);
        Assert.Equal((code, code, true, "09121111111"), (created.User.NationalCode, created.User.UserName, "pw".VerifyPassword(created.User.Password), created.SmsPhone));
        // GetPatientId finds the same patient by national code.
        Assert.Equal(id, await Service(scope).GetPatientId(code));
        // A second patient with the same national code is refused even when no other field is
        // sent.
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).CreatePatientAsync(new IxlaLixCreatePatientDto { NationalCode = code }));

        // This user has no patient yet; sending only its national code adds a patient linked to
        // it, with the user's mobile copied to HomePhone.
        var user = await fixture.SaveAsync(new User { FirstName = "Known", NationalCode = Code(), Mobile = "09122222222" });
        var added = await Service(scope).CreatePatientAsync(new IxlaLixCreatePatientDto { NationalCode = user.NationalCode });
        var patient = await fixture.Context(scope).Patients.SingleAsync(x => x.Id == added);
        Assert.Equal((user.Id, "09122222222"), (patient.UserId, patient.HomePhone));
    }

    [Fact]
    public async Task A_patient_is_read_by_id_alone_or_only_in_a_center_of_theirs_and_listed_with_the_centers_one_with_no_gender_as_0()
    {
        // CenterPatient links the patient to the first clinic only, so the second clinic is one
        // the patient doesn't belong to.
        var clinic = await fixture.ClinicAsync("ixla-patient");
        var other = await fixture.ClinicAsync("ixla-other");
        var patient = await PatientAsync();
        await fixture.SaveAsync(new CenterPatient { PatientId = patient.Id, ClinicId = clinic.Id });
        using var scope = fixture.Scope();
        var service = Service(scope);

        // Read by id alone, the patient comes back with the user's national code, name, mobile and
        // email.
        var byId = await service.GetPatientByIdAsync(patient.Id);
        Assert.Equal((patient.User.NationalCode, "Sara", "09120000000", "s@a.ir"), (byId.NationalCode, byId.FirstName, byId.PhoneNumber, byId.Email));
        // Read within a center by UniqeId, the result lists the patient's center ids and gives
        // gender as an int; a clinic the patient isn't linked to yields null.
        var inCenter = await service.GetPatientById(patient.Id, clinic.UniqeId.ToString());
        Assert.Equal((patient.Id, (int)Shared.AppEnums.Gender.Female, clinic.UniqeId), (inCenter.PatientId, inCenter.Gender, Assert.Single(inCenter.CenterId)));
        Assert.Null(await service.GetPatientById(patient.Id, other.UniqeId.ToString()));

        // A patient saved with no gender shows up in GetAllSelectPatient with Gender 0.
        var genderless = await fixture.SaveAsync(new Patient { User = new User { FirstName = "none" } });
        var listed = await service.GetAllSelectPatient();
        var one = listed.Single(x => x.PatientId == patient.Id);
        Assert.Equal((clinic.UniqeId, "Ahmadi", "09120000000"), (Assert.Single(one.CenterId), one.LastName, one.Mobile));
        Assert.Equal(0, listed.Single(x => x.PatientId == genderless.Id).Gender);
    }

    [Fact]
    public async Task A_patients_receptions_are_summed_up_newest_first_filtered_by_clinic_and_date_and_none_gives_an_empty_page()
    {
        var clinic = await fixture.ClinicAsync("ixla-reception");
        var other = await fixture.ClinicAsync("ixla-reception-2");
        var patient = await PatientAsync();
        var doctor = await fixture.SaveAsync(new Doctor { MedicalSystemCode = "1", User = new User { FirstName = "Dr", LastName = "Kia" }, Expertise = new Expertise { Title = "e" } });
        // Only the first reception has a doctor, shares and a done service; the second, in the
        // other clinic three days later, has none.
        var service = new CenterServiceDetail { ClinicId = clinic.Id, ServiceDetail = new ServiceDetail { Title = "visit" } };
        await fixture.SaveAsync(new Reception { PatientId = patient.Id, CreatorId = patient.UserId, ClinicId = clinic.Id, DoctorId = doctor.Id, ReceptionDate = new DateTime(2030, 1, 2), PatientShare = 700, InsuranceShare = 300, DoneServices = [new DoneService { CenterServiceDetail = service, Count = 1 }] });
        await fixture.SaveAsync(new Reception { PatientId = patient.Id, CreatorId = patient.UserId, ClinicId = other.Id, ReceptionDate = new DateTime(2030, 1, 5) });
        using var scope = fixture.Scope();

        // Unfiltered, both receptions come back newest first: 5 January before 2 January.
        var all = await Service(scope).GetPatientReceptionSummaryAsync(new IxlaLixGetPatientReceptionSummaryParams { PatientId = patient.Id });
        Assert.Equal([new DateTime(2030, 1, 5), new DateTime(2030, 1, 2)], all.List.Select(x => x.ReceptionDate));
        // Filtering by clinic leaves the 2 January reception. Its CenterId is "c_" plus the
        // clinic's UniqeId, the doctor name joins first and last names with a space, the shares
        // come back as longs, and service titles come from its done services.
        var one = Assert.Single((await Service(scope).GetPatientReceptionSummaryAsync(new IxlaLixGetPatientReceptionSummaryParams { PatientId = patient.Id, ClinicId = clinic.Id })).List);
        Assert.Equal(("ixla-reception", "c_" + clinic.UniqeId, "Dr Kia", 700L, 300L, "visit"), (one.CenterName, one.CenterId, one.DoctorName, one.PatientShare, one.InsuranceShare, Assert.Single(one.ServicesTitle)));
        // From 3 January keeps only the 5 January reception.
        Assert.Single((await Service(scope).GetPatientReceptionSummaryAsync(new IxlaLixGetPatientReceptionSummaryParams { PatientId = patient.Id, From = new DateTime(2030, 1, 3) })).List);
        // UpTo 1 January matches neither, and the page still has an empty List rather than null.
        Assert.Empty((await Service(scope).GetPatientReceptionSummaryAsync(new IxlaLixGetPatientReceptionSummaryParams { PatientId = patient.Id, UpTo = new DateTime(2030, 1, 1) })).List);
    }

    [Fact]
    public async Task A_receptions_details_hold_its_drugs_labs_and_that_days_vital_sign_and_text_laboratory_and_another_patients_reception_is_refused()
    {
        var clinic = await fixture.ClinicAsync("ixla-details");
        var patient = await PatientAsync();
        var doctor = await fixture.SaveAsync(new Doctor { MedicalSystemCode = "2", User = new User { FirstName = "Dr" }, Expertise = new Expertise { Title = "e" } });
        var reception = await fixture.SaveAsync(new Reception
        {
            PatientId = patient.Id, CreatorId = patient.UserId, ClinicId = clinic.Id,
            PrescribedDrugs = [new PrescribedDrug { DrugTitle = "Aspirin" }], PrescribedLaboratories = [new PrescribedLaboratory { LoincCode = "2345-7" }]
        });
        // The vital sign is dated with the reception's CreateDate as read after saving, which
        // makes it that day's sign in the details.
        await fixture.SaveAsync(new VitalSign { PatientId = patient.Id, DoctorId = doctor.Id, Weight = 70, CreateDate = reception.CreateDate });
        // The group's Parameter1Label "Hb" pairs with the value's Parameter1Value "13", dated the
        // same day as the reception.
        var group = await fixture.SaveAsync(new TextLaboratoryGroup { Title = "blood", DoctorId = doctor.Id, TextLaboratoryLabels = [new TextLaboratoryLabel { Parameter1Label = "Hb" }] });
        await fixture.SaveAsync(new TextLaboratoryValue { LaboratoryGroupId = group.Id, PatientId = patient.Id, LaboratoryDate = reception.CreateDate, Parameter1Value = "13" });
        using var scope = fixture.Scope();

        // The center is named "c_" plus UniqeId, the same form the summary returns.
        var details = await Service(scope).GetReceptionDetails(new IxlaLixGetReceptionDetailsParams { CenterId = "c_" + clinic.UniqeId, ReceptionId = reception.Id, PatientId = patient.Id });
        // Drugs are reported by DrugTitle and labs by LoincCode, and the weight 70 comes from that
        // day's vital sign.
        Assert.Equal(("Aspirin", "2345-7", 70f), (Assert.Single(details.PrescribeDrugs).Name, Assert.Single(details.PrescribeLabs).Name, details.VitalSign.Weight));
        var lab = Assert.Single(details.TextLaboratories);
        Assert.Equal(("blood", "13"), (lab.Title, Assert.Single(lab.Values, x => x.Key == "Hb").Value));
        // The same reception asked for under another patient's id is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).GetReceptionDetails(new IxlaLixGetReceptionDetailsParams { ReceptionId = reception.Id, PatientId = patient.Id + 1 }));
    }

    [Fact]
    public async Task A_patients_allergies_diseases_and_vital_signs_are_paged_and_the_allergies_and_diseases_filtered_by_the_receptions_clinic()
    {
        var clinic = await fixture.ClinicAsync("ixla-records");
        var patient = await PatientAsync();
        var doctor = await fixture.SaveAsync(new Doctor { MedicalSystemCode = "3", User = new User { FirstName = "Dr" }, Expertise = new Expertise { Title = "e" } });
        var reception = await fixture.SaveAsync(new Reception { PatientId = patient.Id, CreatorId = patient.UserId, ClinicId = clinic.Id });
        // One allergy and one disease are tied to the clinic's reception, and one of each has
        // none; the two vital signs are a month apart.
        await fixture.SaveAsync(new PatientAllergy { PatientId = patient.Id, ReceptionId = reception.Id });
        await fixture.SaveAsync(new PatientAllergy { PatientId = patient.Id });
        var disease = await fixture.SaveAsync(new Disease { Name = "flu" });
        await fixture.SaveAsync(new PatientDisease { PatientId = patient.Id, DiseaseId = disease.Id, ReceptionId = reception.Id });
        await fixture.SaveAsync(new PatientDisease { PatientId = patient.Id, DiseaseId = disease.Id });
        await fixture.SaveAsync(new VitalSign { PatientId = patient.Id, DoctorId = doctor.Id, VitalSignDate = new DateTime(2030, 1, 1) });
        await fixture.SaveAsync(new VitalSign { PatientId = patient.Id, DoctorId = doctor.Id, VitalSignDate = new DateTime(2030, 2, 1) });
        using var scope = fixture.Scope();
        var service = Service(scope);

        // Without ClinicId, both allergies and both diseases come back; with it, only the
        // reception-linked one of each.
        Assert.Equal(2, (await service.GetPatientAllergiesAsync(new GetPatientAllergiesParams { PatientId = patient.Id })).List.Count);
        Assert.Single((await service.GetPatientAllergiesAsync(new GetPatientAllergiesParams { PatientId = patient.Id, ClinicId = clinic.Id })).List);
        Assert.Equal(2, (await service.GetPatientDiseaseAsync(new GetPatientDiseaseParams { PatientId = patient.Id })).List.Count);
        Assert.Single((await service.GetPatientDiseaseAsync(new GetPatientDiseaseParams { PatientId = patient.Id, ClinicId = clinic.Id })).List);
        // Page 1 of size 1 holds the February sign, so signs come newest first, while TotalCount
        // still counts both.
        var signs = await service.GetVitalSignsAsync(new GetVitalSignsParams { PatientId = patient.Id, PageNumber = 1, PageSize = 1 });
        Assert.Equal((2, new DateTime(2030, 2, 1)), (signs.Pagination.TotalCount, Assert.Single(signs.List).VitalSignDate));
    }

    [Fact]
    public async Task A_patients_medical_files_of_a_center_are_paged_and_filled_from_the_file_store_by_image_id()
    {
        var clinic = await fixture.ClinicAsync("ixla-files");
        var patient = await PatientAsync();
        var type = await fixture.SaveAsync(new GalleryImageType { Title = "x-ray" });
        // Only ImageId 11 belongs to the clinic; 12 has no clinic, so only 11 is asked of the file
        // store.
        var gallery = await fixture.SaveAsync(new Gallery { PatientId = patient.Id, ClinicId = clinic.Id, ImageTypeId = type.Id, ImageId = 11 });
        await fixture.SaveAsync(new Gallery { PatientId = patient.Id, ImageTypeId = type.Id, ImageId = 12 });
        await using var api = new Loopback();
        await api.StartAsync();
        // The scripted file store reply lists one file with id 11.
        api.Answer(200, """{"data":{"list":[{"id":11,"file":"QQ=="}],"pagination":{"pageNumber":1,"pageSize":50,"totalCount":1}}}""");
        // A separate host is built whose Setting:FileStoreBaseUrl points at the Loopback server.
        await using var factory = fixture.Factory.WithWebHostBuilder(b => b.UseSetting("Setting:FileStoreBaseUrl", api.Url));
        using var scope = factory.Services.CreateScope();

        // The patient is named by national code and the center by "c_" plus UniqeId.
        var files = await Service(scope).GetPatientMedicalFilesAsync(new GetPatientMedicalFileParams { PatientNationalCode = patient.User.NationalCode, CenterId = "c_" + clinic.UniqeId });
        Assert.Equal((11, "QQ=="), (Assert.Single(files.List).Id, files.List[0].File));
        // Unescaping the recorded query shows the single call asked the file store for Id=11.
        Assert.Contains("Id=11", Uri.UnescapeDataString(api.Calls.Single().Query));
        // The call carried an Authorization header starting with "bearer ", compared without
        // regard to case.
        Assert.StartsWith("bearer ", api.Calls[0].Headers["Authorization"], StringComparison.OrdinalIgnoreCase);
    }
}
