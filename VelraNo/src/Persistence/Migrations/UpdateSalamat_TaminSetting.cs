/*
 * Adds optional clinic and office links to the TaminDoctorSettings and SalamatDoctorSettings
 * tables, and adds a cascading link from TaminDoctorSettings.DoctorId to Doctors. Up adds the
 * columns first, then their indexes, then the foreign keys that depend on both. Down undoes this
 * in the reverse order: foreign keys, then indexes, then columns. Both directions also overwrite
 * CreateDate on two ServiceDetailClassifications rows with fixed literal values.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250807050615_UpdateSalamat_TaminSetting")]
    public partial class UpdateSalamat_TaminSetting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The new column is nullable, so existing rows receive NULL and the column can be
            // added to a populated table without a default value. A setting row therefore need not
            // reference any clinic.
            migrationBuilder.AddColumn<int>(
                name: "ClinicId",
                table: "TaminDoctorSettings",
                type: "int",
                nullable: true);

            // OfficeId follows the same nullable rule as ClinicId, so a setting may reference an
            // office, a clinic, both or neither.
            migrationBuilder.AddColumn<int>(
                name: "OfficeId",
                table: "TaminDoctorSettings",
                type: "int",
                nullable: true);

            // SalamatDoctorSettings gets the same pair of nullable columns as TaminDoctorSettings,
            // keeping the two tables' shapes parallel.
            migrationBuilder.AddColumn<int>(
                name: "ClinicId",
                table: "SalamatDoctorSettings",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "OfficeId",
                table: "SalamatDoctorSettings",
                type: "int",
                nullable: true);

            // CreateDate on the row with Id 1 is set to a fixed literal. AddTicks adds
            // sub-millisecond precision on top of the 378 ms: each tick is 100 ns, so 2808 ticks
            // adds 280.8 microseconds.
            migrationBuilder.UpdateData(
                table: "ServiceDetailClassifications",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2025, 8, 7, 8, 36, 12, 378, DateTimeKind.Local).AddTicks(2808));

            // The row with Id 2 gets a value 229 ticks (22.9 microseconds) later than row 1, since
            // 3037 minus 2808 is 229.
            migrationBuilder.UpdateData(
                table: "ServiceDetailClassifications",
                keyColumn: "Id",
                keyValue: 2,
                column: "CreateDate",
                value: new DateTime(2025, 8, 7, 8, 36, 12, 378, DateTimeKind.Local).AddTicks(3037));

            // Each index is created after its column exists and before the foreign key that uses
            // that column.
            migrationBuilder.CreateIndex(
                name: "IX_TaminDoctorSettings_ClinicId",
                table: "TaminDoctorSettings",
                column: "ClinicId");

            // DoctorId is not added here, so the column must already exist on TaminDoctorSettings.
            // Only its index and foreign key are new.
            migrationBuilder.CreateIndex(
                name: "IX_TaminDoctorSettings_DoctorId",
                table: "TaminDoctorSettings",
                column: "DoctorId");

            migrationBuilder.CreateIndex(
                name: "IX_TaminDoctorSettings_OfficeId",
                table: "TaminDoctorSettings",
                column: "OfficeId");

            migrationBuilder.CreateIndex(
                name: "IX_SalamatDoctorSettings_ClinicId",
                table: "SalamatDoctorSettings",
                column: "ClinicId");

            migrationBuilder.CreateIndex(
                name: "IX_SalamatDoctorSettings_OfficeId",
                table: "SalamatDoctorSettings",
                column: "OfficeId");

            // No onDelete is given, so EF Core uses ReferentialAction.NoAction. The database
            // rejects deleting a clinic that any setting row still references.
            migrationBuilder.AddForeignKey(
                name: "FK_SalamatDoctorSettings_Clinics_ClinicId",
                table: "SalamatDoctorSettings",
                column: "ClinicId",
                principalTable: "Clinics",
                principalColumn: "Id");

            migrationBuilder.AddForeignKey(
                name: "FK_SalamatDoctorSettings_Offices_OfficeId",
                table: "SalamatDoctorSettings",
                column: "OfficeId",
                principalTable: "Offices",
                principalColumn: "Id");

            migrationBuilder.AddForeignKey(
                name: "FK_TaminDoctorSettings_Clinics_ClinicId",
                table: "TaminDoctorSettings",
                column: "ClinicId",
                principalTable: "Clinics",
                principalColumn: "Id");

            // This is the only key here with Cascade. Deleting a doctor also deletes that doctor's
            // TaminDoctorSettings rows.
            migrationBuilder.AddForeignKey(
                name: "FK_TaminDoctorSettings_Doctors_DoctorId",
                table: "TaminDoctorSettings",
                column: "DoctorId",
                principalTable: "Doctors",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_TaminDoctorSettings_Offices_OfficeId",
                table: "TaminDoctorSettings",
                column: "OfficeId",
                principalTable: "Offices",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Foreign keys are dropped first because the indexes and columns they rely on cannot
            // be removed while a constraint still uses them.
            migrationBuilder.DropForeignKey(
                name: "FK_SalamatDoctorSettings_Clinics_ClinicId",
                table: "SalamatDoctorSettings");

            migrationBuilder.DropForeignKey(
                name: "FK_SalamatDoctorSettings_Offices_OfficeId",
                table: "SalamatDoctorSettings");

            migrationBuilder.DropForeignKey(
                name: "FK_TaminDoctorSettings_Clinics_ClinicId",
                table: "TaminDoctorSettings");

            // Rolling back removes only the DoctorId constraint and its index. The DoctorId column
            // and its data stay in place.
            migrationBuilder.DropForeignKey(
                name: "FK_TaminDoctorSettings_Doctors_DoctorId",
                table: "TaminDoctorSettings");

            migrationBuilder.DropForeignKey(
                name: "FK_TaminDoctorSettings_Offices_OfficeId",
                table: "TaminDoctorSettings");

            // Indexes are dropped after their foreign keys and before their columns, mirroring the
            // creation order in Up.
            migrationBuilder.DropIndex(
                name: "IX_TaminDoctorSettings_ClinicId",
                table: "TaminDoctorSettings");

            migrationBuilder.DropIndex(
                name: "IX_TaminDoctorSettings_DoctorId",
                table: "TaminDoctorSettings");

            migrationBuilder.DropIndex(
                name: "IX_TaminDoctorSettings_OfficeId",
                table: "TaminDoctorSettings");

            migrationBuilder.DropIndex(
                name: "IX_SalamatDoctorSettings_ClinicId",
                table: "SalamatDoctorSettings");

            migrationBuilder.DropIndex(
                name: "IX_SalamatDoctorSettings_OfficeId",
                table: "SalamatDoctorSettings");

            // Dropping the columns discards any clinic or office assignments stored since Up ran.
            // A later re-apply restores the columns only as NULL.
            migrationBuilder.DropColumn(
                name: "ClinicId",
                table: "TaminDoctorSettings");

            migrationBuilder.DropColumn(
                name: "OfficeId",
                table: "TaminDoctorSettings");

            migrationBuilder.DropColumn(
                name: "ClinicId",
                table: "SalamatDoctorSettings");

            migrationBuilder.DropColumn(
                name: "OfficeId",
                table: "SalamatDoctorSettings");

            // CreateDate values are restored to the literals that were in effect before Up ran, so
            // a rollback leaves these two rows as they were.
            migrationBuilder.UpdateData(
                table: "ServiceDetailClassifications",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2025, 8, 4, 10, 27, 27, 42, DateTimeKind.Local).AddTicks(9152));

            // Row 2 again differs from row 1 only in ticks: 9390 minus 9152 is 238 ticks, or 23.8
            // microseconds.
            migrationBuilder.UpdateData(
                table: "ServiceDetailClassifications",
                keyColumn: "Id",
                keyValue: 2,
                column: "CreateDate",
                value: new DateTime(2025, 8, 4, 10, 27, 27, 42, DateTimeKind.Local).AddTicks(9390));
        }
    }
}
