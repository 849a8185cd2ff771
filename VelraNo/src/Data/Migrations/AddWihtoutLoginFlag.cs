/*
 * Adds a boolean WithoutLogin flag to the DoctorOffices, DoctorClinics and AssistantsCenters
 * tables, and sets the CreateDate column of SubsidiaryNumberType rows 1 through 23 to fixed
 * timestamps. Entity Framework Core runs Up when the database moves forward past this migration's
 * id and Down when it is rolled back below it. Down first drops the three columns and then writes
 * a second, different set of fixed CreateDate values to the same 23 rows. The two methods share no
 * state; each acts only through the MigrationBuilder it receives, which records operations for the
 * provider to turn into SQL.
 */
#nullable disable

using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20231119094605_AddWihtoutLoginFlag")]
    public partial class AddWihtoutLoginFlag : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is NOT NULL with a default of false, so SQL Server fills every existing
            // DoctorOffices row with 0 while adding it. Without a default, a non-nullable column
            // cannot be added to a table that already holds rows. Readers of these rows therefore
            // see WithoutLogin as false until something sets it.
            migrationBuilder.AddColumn<bool>(
                name: "WithoutLogin",
                table: "DoctorOffices",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Mirrors the DoctorOffices column: same name, same bit store type, same false
            // default. Each AddColumn call targets a single table, which is why the definition is
            // repeated. Down drops each column by this same name and table pair.
            migrationBuilder.AddColumn<bool>(
                name: "WithoutLogin",
                table: "DoctorClinics",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Third and last flag column. If any of the three AddColumn calls throws, for example
            // because that table already has a WithoutLogin column, Up stops at that point and the
            // CreateDate updates below do not run.
            migrationBuilder.AddColumn<bool>(
                name: "WithoutLogin",
                table: "AssistantsCenters",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // UpdateData locates the row by matching Id against keyValue and rewrites only
            // CreateDate, leaving the row's other columns as they were. AddTicks(4457) adds 4457
            // ticks of 100 nanoseconds each, which is 445.7 microseconds, on top of the 149
            // milliseconds already given. The seconds fraction therefore becomes .1494457.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2023, 11, 19, 13, 16, 5, 149, DateTimeKind.Local).AddTicks(4457));

            // Every Up value shares the same components and differs only in the tick offset. Row 2
            // sits 18 ticks (4475 minus 4457, that is 1.8 microseconds) after row 1. Across Ids 1
            // to 23 the offsets never decrease, so ordering by CreateDate matches ordering by Id
            // apart from ties.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 2,
                column: "CreateDate",
                value: new DateTime(2023, 11, 19, 13, 16, 5, 149, DateTimeKind.Local).AddTicks(4475));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 3,
                column: "CreateDate",
                value: new DateTime(2023, 11, 19, 13, 16, 5, 149, DateTimeKind.Local).AddTicks(4480));

            // Id 4 receives exactly the same value as Id 3 (both 4480 ticks), so CreateDate alone
            // does not distinguish these two rows. Ids 7 and 8, 10 and 11, 12 and 13, 14 and 15,
            // 16 and 17, and 22 and 23 also tie.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 4,
                column: "CreateDate",
                value: new DateTime(2023, 11, 19, 13, 16, 5, 149, DateTimeKind.Local).AddTicks(4480));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 5,
                column: "CreateDate",
                value: new DateTime(2023, 11, 19, 13, 16, 5, 149, DateTimeKind.Local).AddTicks(4481));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 6,
                column: "CreateDate",
                value: new DateTime(2023, 11, 19, 13, 16, 5, 149, DateTimeKind.Local).AddTicks(4482));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 7,
                column: "CreateDate",
                value: new DateTime(2023, 11, 19, 13, 16, 5, 149, DateTimeKind.Local).AddTicks(4483));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 8,
                column: "CreateDate",
                value: new DateTime(2023, 11, 19, 13, 16, 5, 149, DateTimeKind.Local).AddTicks(4483));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 9,
                column: "CreateDate",
                value: new DateTime(2023, 11, 19, 13, 16, 5, 149, DateTimeKind.Local).AddTicks(4484));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 10,
                column: "CreateDate",
                value: new DateTime(2023, 11, 19, 13, 16, 5, 149, DateTimeKind.Local).AddTicks(4485));

            // As with Id 10, the offset here is 4485, so this row's CreateDate equals Id 10's to
            // the tick.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 11,
                column: "CreateDate",
                value: new DateTime(2023, 11, 19, 13, 16, 5, 149, DateTimeKind.Local).AddTicks(4485));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 12,
                column: "CreateDate",
                value: new DateTime(2023, 11, 19, 13, 16, 5, 149, DateTimeKind.Local).AddTicks(4486));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 13,
                column: "CreateDate",
                value: new DateTime(2023, 11, 19, 13, 16, 5, 149, DateTimeKind.Local).AddTicks(4486));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 14,
                column: "CreateDate",
                value: new DateTime(2023, 11, 19, 13, 16, 5, 149, DateTimeKind.Local).AddTicks(4487));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 15,
                column: "CreateDate",
                value: new DateTime(2023, 11, 19, 13, 16, 5, 149, DateTimeKind.Local).AddTicks(4487));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 16,
                column: "CreateDate",
                value: new DateTime(2023, 11, 19, 13, 16, 5, 149, DateTimeKind.Local).AddTicks(4488));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 17,
                column: "CreateDate",
                value: new DateTime(2023, 11, 19, 13, 16, 5, 149, DateTimeKind.Local).AddTicks(4488));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 18,
                column: "CreateDate",
                value: new DateTime(2023, 11, 19, 13, 16, 5, 149, DateTimeKind.Local).AddTicks(4489));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 19,
                column: "CreateDate",
                value: new DateTime(2023, 11, 19, 13, 16, 5, 149, DateTimeKind.Local).AddTicks(4490));

            // Ids 19, 20 and 21 all get 4490 ticks, the only place in Up where three consecutive
            // rows share one value.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 20,
                column: "CreateDate",
                value: new DateTime(2023, 11, 19, 13, 16, 5, 149, DateTimeKind.Local).AddTicks(4490));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 21,
                column: "CreateDate",
                value: new DateTime(2023, 11, 19, 13, 16, 5, 149, DateTimeKind.Local).AddTicks(4490));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 22,
                column: "CreateDate",
                value: new DateTime(2023, 11, 19, 13, 16, 5, 149, DateTimeKind.Local).AddTicks(4491));

            // Last row Up touches. Each UpdateData addresses a single key value, so any
            // SubsidiaryNumberType rows with other Ids keep whatever CreateDate they already had.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 23,
                column: "CreateDate",
                value: new DateTime(2023, 11, 19, 13, 16, 5, 149, DateTimeKind.Local).AddTicks(4491));
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any WithoutLogin values set since Up ran. Applying Up
            // again afterwards puts every row back to false, not to those earlier values. The
            // drops and the CreateDate updates touch separate tables, so neither depends on the
            // other.
            migrationBuilder.DropColumn(
                name: "WithoutLogin",
                table: "DoctorOffices");

            // Same drop for DoctorClinics. It uses the name and table that Up's second AddColumn
            // created.
            migrationBuilder.DropColumn(
                name: "WithoutLogin",
                table: "DoctorClinics");

            // Last of the three drops. After this, none of the three tables has a WithoutLogin
            // column.
            migrationBuilder.DropColumn(
                name: "WithoutLogin",
                table: "AssistantsCenters");

            // From here Down overwrites CreateDate for Ids 1 through 23 with fixed values rather
            // than restoring anything read from the rows. Rolling back therefore replaces whatever
            // these rows hold at that moment, including edits made after Up. AddTicks(8009) adds
            // 800.9 microseconds to the 505 milliseconds given, so the seconds fraction becomes
            // .5058009.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8009));

            // Row 2 lies 15 ticks (8024 minus 8009, that is 1.5 microseconds) after row 1 here,
            // against 18 ticks in Up. As in Up, the Down values never decrease as Id rises.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 2,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8024));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 3,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8026));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 4,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8027));

            // Id 5 repeats Id 4's 8027 ticks, so these two rows tie in Down. In Up they do not tie
            // (4480 versus 4481), so which rows share a timestamp depends on which direction ran
            // last.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 5,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8027));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 6,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8029));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 7,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8030));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 8,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8031));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 9,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8031));

            // Offsets jump from 8031 at Id 9 to 8033 here and then to 8036 at Id 11, the largest
            // gaps after the first two rows. Ordering by CreateDate still follows Id.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 10,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8033));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 11,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8036));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 12,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8036));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 13,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8037));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 14,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8037));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 15,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8038));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 16,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8038));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 17,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8039));

            // Id 18 is two ticks past Id 17 (8041 versus 8039), and Id 19 then repeats 8041.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 18,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8041));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 19,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8041));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 20,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8042));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 21,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8042));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 22,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8043));

            // Final operation of Down. Once it completes, the three tables no longer have
            // WithoutLogin, and all 23 SubsidiaryNumberType rows carry the Down timestamps
            // whatever they held before.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 23,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8043));
        }
    }
}
