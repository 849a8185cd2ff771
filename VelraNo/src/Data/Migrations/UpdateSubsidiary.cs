/*
 * Changes the SubsidiaryNumberType table so each row can point at a clinic and an office, and
 * undoes that change on rollback. Up adds two nullable integer columns and rewrites the CreateDate
 * of the rows keyed 1 through 23 to fixed values. It then indexes both new columns and ties them
 * by foreign key to the Id columns of Clinics and Offices. Down undoes these steps in reverse
 * dependency order: constraints, then indexes, then columns, and finally the CreateDate values for
 * the same 23 keys. EF Core runs Up when the database is migrated forward past this migration and
 * Down when it is migrated back below it.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20231116102149_UpdateSubsidiary")]
    public partial class UpdateSubsidiary : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so rows already in the table get NULL here and the column can be added
            // without a default value. After this migration a row may name a clinic, an office,
            // both or neither, since nothing here makes the two exclusive.
            migrationBuilder.AddColumn<int>(
                name: "ClinicId",
                table: "SubsidiaryNumberType",
                type: "int",
                nullable: true);

            // Added with the same shape as ClinicId. Both columns must exist before the indexes
            // and foreign keys further down refer to them.
            migrationBuilder.AddColumn<int>(
                name: "OfficeId",
                table: "SubsidiaryNumberType",
                type: "int",
                nullable: true);

            // Rewrites CreateDate for the row with Id 1 only. The value is a literal built into
            // the migration, not read from the clock when it runs. AddTicks(7945) adds 7945 × 100
            // ns = 794.5 µs to the 549 ms part, so the fractional second becomes 0.5497945.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(7945));

            // Same update for Id 2. Its tick offset 7975 is 30 ticks, or 3 µs, past Id 1's 7945,
            // so the rows keep distinct CreateDate values a few ticks apart.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 2,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(7975));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 3,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(7977));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 4,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(7983));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 5,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(7985));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 6,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(7987));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 7,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(7988));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 8,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(7990));

            // Each of these statements targets a single key. Any CreateDate the application stored
            // for keys 1 to 23 is overwritten, while rows with other keys keep theirs.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 9,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(7998));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 10,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8000));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 11,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8002));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 12,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8003));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 13,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8004));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 14,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8005));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 15,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8006));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 16,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8008));

            // The order of these 23 updates does not matter, because each touches a different row
            // and none reads another's result.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 17,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8009));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 18,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8010));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 19,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8012));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 20,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8013));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 21,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8014));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 22,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8015));

            // Id 23 is the last key touched, and Down covers the same 23 keys, so rows keyed above
            // 23 are changed by neither direction.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 23,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 51, 48, 549, DateTimeKind.Local).AddTicks(8016));

            // Indexes the new column so lookups and joins by clinic, and the referential checks
            // made when a Clinics row is deleted, need not scan the whole table. It runs after
            // AddColumn because the column must already exist.
            migrationBuilder.CreateIndex(
                name: "IX_SubsidiaryNumberType_ClinicId",
                table: "SubsidiaryNumberType",
                column: "ClinicId");

            // Same index for OfficeId. Down drops it by this exact name, so the two must stay in
            // step.
            migrationBuilder.CreateIndex(
                name: "IX_SubsidiaryNumberType_OfficeId",
                table: "SubsidiaryNumberType",
                column: "OfficeId");

            // Links ClinicId to Clinics.Id. No onDelete is passed, so the MigrationBuilder default
            // of ReferentialAction.NoAction applies, and deleting a clinic still referenced here
            // is rejected by the database. NULL values are not checked, so rows without a clinic
            // satisfy the constraint.
            migrationBuilder.AddForeignKey(
                name: "FK_SubsidiaryNumberType_Clinics_ClinicId",
                table: "SubsidiaryNumberType",
                column: "ClinicId",
                principalTable: "Clinics",
                principalColumn: "Id");

            // Same constraint toward Offices, added only after the column and its index exist.
            // From here on any non-NULL OfficeId must match an existing Offices.Id, or the insert
            // or update fails.
            migrationBuilder.AddForeignKey(
                name: "FK_SubsidiaryNumberType_Offices_OfficeId",
                table: "SubsidiaryNumberType",
                column: "OfficeId",
                principalTable: "Offices",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down starts with the foreign keys because, on common relational providers, a column
            // still covered by a constraint or index cannot be dropped. Removing them first lets
            // the DropColumn calls further down succeed.
            migrationBuilder.DropForeignKey(
                name: "FK_SubsidiaryNumberType_Clinics_ClinicId",
                table: "SubsidiaryNumberType");

            // Dropped by the exact name given in Up; a name that matches no constraint makes this
            // step fail and halts the rollback.
            migrationBuilder.DropForeignKey(
                name: "FK_SubsidiaryNumberType_Offices_OfficeId",
                table: "SubsidiaryNumberType");

            // Indexes go after their foreign keys and before their columns, mirroring Up in
            // reverse.
            migrationBuilder.DropIndex(
                name: "IX_SubsidiaryNumberType_ClinicId",
                table: "SubsidiaryNumberType");

            // Same for the OfficeId index, which must be gone before its column is dropped.
            migrationBuilder.DropIndex(
                name: "IX_SubsidiaryNumberType_OfficeId",
                table: "SubsidiaryNumberType");

            // Dropping the column discards every clinic link stored since Up ran. Migrating
            // forward again recreates the column with every row NULL.
            migrationBuilder.DropColumn(
                name: "ClinicId",
                table: "SubsidiaryNumberType");

            // Same for OfficeId; after this the table has only the columns it had before Up.
            migrationBuilder.DropColumn(
                name: "OfficeId",
                table: "SubsidiaryNumberType");

            // Sets Id 1's CreateDate to a different fixed literal from the one Up wrote. The
            // rollback does not read any saved value, so a CreateDate the application set before
            // Up is not recovered.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9831));

            // AddTicks(9852) is 21 ticks past Id 1's 9831, so as in Up the keys get increasing
            // values a few ticks apart. Here each offset is added to a base of 411 ms, so Id 2's
            // fractional second is 0.4119852.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 2,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9852));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 3,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9854));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 4,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9855));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 5,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9856));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 6,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9859));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 7,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9861));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 8,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9862));

            // These CreateDate restores run after the schema steps. They use only the Id and
            // CreateDate columns, so they do not depend on the columns just dropped.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 9,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9863));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 10,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9865));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 11,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9866));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 12,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9867));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 13,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9868));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 14,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9870));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 15,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9871));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 16,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9872));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 17,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9873));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 18,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9875));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 19,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9876));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 20,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9877));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 21,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9878));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 22,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9879));

            // Id 23 closes the rollback, matching the last key Up changed. A key updated in only
            // one direction would keep a changed CreateDate after a forward and back round trip.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 23,
                column: "CreateDate",
                value: new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9881));
        }
    }
}
