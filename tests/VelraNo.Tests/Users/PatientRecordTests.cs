/*
 * Reads a doctor's patient record page through IPatientRecordService and checks the lab labels it
 * carries in ExtraData.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.PatientRecord;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Tests.Receptions;

namespace VelraNo.Tests.Users;

/// <summary>The doctor's patient record page through the start's container on the daily reception tests' database.</summary>
[Collection("DailyReception")]
public class PatientRecordTests(DailyReceptionFixture fixture)
{
    [Fact]
    public async Task The_record_page_labels_each_lab_parameter_under_the_key_of_its_value()
    {
        var office = await fixture.SaveAsync(new Office { Title = "Clinic", City = new City { Name = "Yazd", State = new State { Name = "Yazd", Organization = new Organization { Name = "Health" } } } });
        var doctor = await fixture.SaveAsync(new Doctor { MedicalSystemCode = "54321", Expertise = new Expertise { Title = "General", SpecializedModules = [] }, User = new User { FirstName = "Reza", LastName = "Amini" } });
        // One label row names parameters 3, 4 and 5 of the doctor's text laboratory group.
        var group = await fixture.SaveAsync(new TextLaboratoryGroup { Title = "blood", DoctorId = doctor.Id, TextLaboratoryLabels = [new TextLaboratoryLabel { Parameter3Label = "Plt", Parameter4Label = "Hb", Parameter5Label = "Wbc" }] });
        // The setting links the doctor to that group but lists only Parameter4Value, yet the test
        // expects labels for all three parameters.
        await fixture.SaveAsync(new PatientRecordSetting { DoctorId = doctor.Id, LaboratoryGroupId = group.Id, TextLaboratoryFields = ["Parameter4Value"], VitalSignFields = [], OfficeId = office.Id });
        var patient = await fixture.SaveAsync(new Patient { User = new User { FirstName = "Sara", LastName = "Karimi" } });
        // User id 0, scoped to the office where the setting was saved.
        using var scope = fixture.Scope(0, office.Id);

        var page = await scope.ServiceProvider.GetRequiredService<IPatientRecordService>().GetAsync(new GetPatientRecordParams { PatientId = patient.Id, DoctorId = doctor.Id, PageNumber = 1, PageSize = 10 });

        // ExtraData is read by reflection: its property named "extraData" must hold a
        // string-to-string dictionary, and without that property the '!' lets the call throw.
        var labels = (Dictionary<string, string>)page.ExtraData.GetType().GetProperty("extraData")!.GetValue(page.ExtraData);
        // Keys are the camel-cased value field names, e.g. Parameter3Label's text "Plt" sits under
        // "parameter3Value".
        Assert.Equal(("Plt", "Hb", "Wbc"), (labels["parameter3Value"], labels["parameter4Value"], labels["parameter5Value"]));
    }
}
