/*
 * Checks the AutoMapper profiles of the application assembly and the keyboard-layout helper on
 * objects built in memory, without a database. Every mapping test uses one shared mapper built
 * from every profile in the assembly that holds ClinicMappingProfile, so a change to any profile
 * there can break these tests. Each test builds a small entity or DTO graph, maps it once, and
 * asserts the fields that a mapping rule derives rather than copies: Base64 images, distinct user
 * types, full names, nested titles and a balance picked from several wallets.
 */
using AutoMapper;
using VelraNo.Application.DTOs.Requests.CenterSetting;
using VelraNo.Application.DTOs.Requests.DoctorDepartment;
using VelraNo.Application.DTOs.Responses.Clinic;
using VelraNo.Application.DTOs.Responses.User;
using VelraNo.Application.Helpers;
using VelraNo.Application.Mapping;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Application;

public class MappingProfileTests
{
    /// <summary>
    /// Built once for the class; AddMaps scans the whole assembly, so these tests also fail if any
    /// profile there is misconfigured at construction.
    /// </summary>
    private static readonly IMapper Mapper =
        new MapperConfiguration(cfg => cfg.AddMaps(typeof(ClinicMappingProfile).Assembly)).CreateMapper();

    [Fact]
    public void Center_setting_images_travel_as_Base64_and_no_text_gives_no_image()
    {
        // "AQID" is the Base64 text the test expects for the bytes 1, 2, 3; an empty FooterFile
        // checks the rule that no text means no image rather than an empty array.
        var dto = new CenterSettingDto { ParaClinicReport = new ParaClinicReportSettingDto { HeaderFile = "AQID", FooterFile = "" } };

        var setting = Mapper.Map<CenterSetting>(dto);

        Assert.Equal(new byte[] { 1, 2, 3 }, setting.ParaClinicReport.HeaderFile);
        Assert.Null(setting.ParaClinicReport.FooterFile);
        // Mapping back to the DTO turns the bytes into the same Base64 text, so the conversion
        // works both ways.
        Assert.Equal("AQID", Mapper.Map<CenterSettingDto>(setting).ParaClinicReport.HeaderFile);
    }

    [Fact]
    public void Login_info_has_one_user_type_per_distinct_type()
    {
        // Doctor appears twice so the mapping's de-duplication can be seen: three links become two
        // user types.
        var user = new User
        {
            UserTypes =
            [
                new UserType { UserTypeId = AppUserType.Doctor },
                new UserType { UserTypeId = AppUserType.Doctor },
                new UserType { UserTypeId = AppUserType.Secretary }
            ]
        };

        var info = Mapper.Map<UserInfoForLoginResponse>(user);

        Assert.Equal([AppUserType.Doctor, AppUserType.Secretary], info.UserTypes.Select(x => x.Id));
        // A plain User has no center links, so every user type comes out with an empty Centers
        // list.
        Assert.All(info.UserTypes, x => Assert.Empty(x.Centers));
    }

    [Fact]
    public void A_term_typed_in_the_other_keyboard_layout_is_read_key_by_key()
    {
        Assert.Equal("salam", LanguageHelper.GetEnglishWord("سشمشپ"));
        // The input "Salam" starts with a capital letter, while GetEnglishWord gives back lower
        // case, so the key lookup ignores case on this side.
        Assert.Equal("سشمشپ", LanguageHelper.GetPersianWord("Salam"));
    }

    [Fact]
    public void A_clinic_goes_out_with_its_logo_as_Base64()
    {
        Assert.Equal("AQID", Mapper.Map<ClinicForResponse>(new Clinic { Logo = [1, 2, 3] }).Logo);
        // A clinic with no logo maps to a null Logo, not an empty string.
        Assert.Null(Mapper.Map<ClinicForResponse>(new Clinic()).Logo);
    }

    [Fact]
    public void A_doctor_department_carries_its_department_title()
    {
        var link = new DoctorDepartment { DepartmentId = 4, Department = new Department { Title = "Lab" } };

        Assert.Equal("Lab", Mapper.Map<GetDoctorDepartmentDto>(link).DepartmentName);
    }

    [Fact]
    public void A_treatment_period_is_read_with_its_times_people_services_and_body_organs()
    {
        var period = new TreatmentPeriod
        {
            Title = "Knee",
            TreatmentPeriodTimes = [new DoctorReserveTime { Doctor = new Doctor { User = new User { FirstName = "Sara", LastName = "Rad" } } }],
            TreatmentPeriodTempTimes =
            [
                new TreatmentPeriodTempTime
                {
                    TreatmentPeriodTempServices =
                    [
                        new TreatmentPeriodTempService
                        {
                            CenterServiceDetail = new VelraNo.Domain.Entities.CenterService.CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "Laser" } },
                            TreatmentTempServiceBodyOrgans = [new TreatmentTempServiceBodyOrgan { BodyOrganId = 3, BodyOrgan = new BodyOrgan { Name = "Knee" } }]
                        }
                    ]
                }
            ]
        };

        var response = Mapper.Map<VelraNo.Application.DTOs.Responses.TreatmentPeriod.GetTreatmentPeriodResponse>(period);

        // The doctor's name is built as first name, a space, then last name.
        Assert.Equal("Sara Rad", response.TreatmentPeriodTimes.Single().DoctorFullName);
        var service = response.TreatmentPeriodTempTimes.Single().Services.Single();
        Assert.Equal("Laser", service.ServiceTitle);
        Assert.Equal("Knee", service.BodyOrgans.Single().BodyOrganName);
    }

    [Fact]
    public void A_shared_folder_service_shows_the_patient_s_wallet_balance_in_the_reception_s_center()
    {
        var user = new User { FirstName = "Ali", LastName = "Nik", Wallets = [new Wallet { ClinicId = 1, Balance = 500 }, new Wallet { ClinicId = 2, Balance = 300 }] };
        var done = new DoneService { Reception = new Reception { ClinicId = 1, PatientId = 9, Patient = new Patient { User = user } } };

        var dto = Mapper.Map<VelraNo.Application.DTOs.Responses.SharedFolderService.GetSharedFolderServiceDto>(done);

        // ReceptionCustomId is 0 because the reception was given no custom id.
        Assert.Equal((9, "Ali Nik", 500L, 0), (dto.PatientId, dto.PatientFullName, dto.PatientBalance, dto.ReceptionCustomId));
    }
}
