/*
 * Schema migration that links temporary treatment-period times to a doctor, adds a nullable
 * default-room number to three doctor and assistant assignment tables, and changes the store type
 * of the dental tooth number. Up adds the new DoctorId column before the index and foreign key
 * that depend on it. Down reverses each change, removing the constraint and index before the
 * column they cover.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations;
[DbContext(typeof(ApplicationDbContext))]
[Migration("20240812092350_AddDefaultRoomId")]
public partial class AddDefaultRoomId : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Nullable, so existing rows get NULL and no default value is needed; the index and
        // foreign key below refer to this column, so it must be added first.
        migrationBuilder.AddColumn<int>(
            name: "DoctorId",
            table: "TreatmentPeriodTempTimes",
            type: "int",
            nullable: true);

        migrationBuilder.AddColumn<int>(
            name: "DefaultRoomId",
            table: "DoctorOffices",
            type: "int",
            nullable: true);

        migrationBuilder.AddColumn<int>(
            name: "DefaultRoomId",
            table: "DoctorClinics",
            type: "int",
            nullable: true);

        // Only the store type changes; the column stays a nullable string before and after.
        migrationBuilder.AlterColumn<string>(
            name: "ToothNumber",
            table: "DentalStatus",
            type: "char(1)",
            nullable: true,
            oldClrType: typeof(string),
            oldType: "char",
            oldNullable: true);

        migrationBuilder.AddColumn<int>(
            name: "DefaultRoomId",
            table: "AssistantsCenters",
            type: "int",
            nullable: true);

        // Indexes the new column on which the foreign key below is defined.
        migrationBuilder.CreateIndex(
            name: "IX_TreatmentPeriodTempTimes_DoctorId",
            table: "TreatmentPeriodTempTimes",
            column: "DoctorId");

        // No onDelete is given, so the method's default referential action applies when a
        // referenced doctor is deleted.
        migrationBuilder.AddForeignKey(
            name: "FK_TreatmentPeriodTempTimes_Doctors_DoctorId",
            table: "TreatmentPeriodTempTimes",
            column: "DoctorId",
            principalTable: "Doctors",
            principalColumn: "Id");
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // The constraint must go before the index and the column it depends on can be dropped.
        migrationBuilder.DropForeignKey(
            name: "FK_TreatmentPeriodTempTimes_Doctors_DoctorId",
            table: "TreatmentPeriodTempTimes");

        migrationBuilder.DropIndex(
            name: "IX_TreatmentPeriodTempTimes_DoctorId",
            table: "TreatmentPeriodTempTimes");

        migrationBuilder.DropColumn(
            name: "DoctorId",
            table: "TreatmentPeriodTempTimes");

        migrationBuilder.DropColumn(
            name: "DefaultRoomId",
            table: "DoctorOffices");

        migrationBuilder.DropColumn(
            name: "DefaultRoomId",
            table: "DoctorClinics");

        migrationBuilder.DropColumn(
            name: "DefaultRoomId",
            table: "AssistantsCenters");

        // Restores the store type that Up replaced.
        migrationBuilder.AlterColumn<string>(
            name: "ToothNumber",
            table: "DentalStatus",
            type: "char",
            nullable: true,
            oldClrType: typeof(string),
            oldType: "char(1)",
            oldNullable: true);
    }
}
