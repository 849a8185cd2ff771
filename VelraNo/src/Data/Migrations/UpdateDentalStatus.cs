/*
 * Changes the ToothNumber column of the DentalStatus table from an int to a single fixed-length
 * character, and rewrites CreateDate on the SubsidiaryNumberType rows with Id 1 through 23 to
 * fixed timestamps. Entity Framework Core runs Up when moving the database forward past this
 * migration and Down when rolling it back. The class attributes tie it to ApplicationDbContext and
 * give it the id that orders it among migrations and is recorded once applied. Down mirrors Up
 * step for step, so Up followed by Down restores the schema and those rows, provided every
 * ToothNumber value survives both type conversions.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20231120054907_UpdateDentalStatus")]
    public partial class UpdateDentalStatus : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column stays NOT NULL through the change, and oldClrType with oldType describe
            // the current int column so the provider can build the alter statement. The database
            // server converts the existing rows. A one-digit value such as 7 fits in char(1), but
            // a two-digit value such as 12 needs two characters, and how the server handles that
            // is decided when the alter runs, not by this code.
            migrationBuilder.AlterColumn<string>(
                name: "ToothNumber",
                table: "DentalStatus",
                type: "char(1)",
                nullable: false,
                oldClrType: typeof(int),
                oldType: "int");

            // Each UpdateData call changes one column, CreateDate, on the single row whose Id
            // equals keyValue, and no other row. The value is built from a DateTime constructor
            // that takes the clock reading down to milliseconds, followed by AddTicks for the part
            // below a millisecond.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2023, 11, 20, 9, 19, 7, 525, DateTimeKind.Local).AddTicks(2378));

            // One tick is 100 nanoseconds and a millisecond holds 10,000 ticks. AddTicks(2390)
            // therefore adds 239.0 microseconds without changing the millisecond field, and Id 2
            // ends up 12 ticks, or 1.2 microseconds, after Id 1 (2390 minus 2378).
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 2,
                column: "CreateDate",
                value: new DateTime(2023, 11, 20, 9, 19, 7, 525, DateTimeKind.Local).AddTicks(2390));

            // From Id 2 onward in Up, each Id's tick offset is either equal to the previous one or
            // one higher. Id 3 gets 2391, one tick past Id 2.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 3,
                column: "CreateDate",
                value: new DateTime(2023, 11, 20, 9, 19, 7, 525, DateTimeKind.Local).AddTicks(2391));

            // DateTimeKind.Local only tags the value as local time. The constructor does not shift
            // the clock reading to UTC, so the digits written here are the ones passed on as the
            // value.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 4,
                column: "CreateDate",
                value: new DateTime(2023, 11, 20, 9, 19, 7, 525, DateTimeKind.Local).AddTicks(2392));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 5,
                column: "CreateDate",
                value: new DateTime(2023, 11, 20, 9, 19, 7, 525, DateTimeKind.Local).AddTicks(2393));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 6,
                column: "CreateDate",
                value: new DateTime(2023, 11, 20, 9, 19, 7, 525, DateTimeKind.Local).AddTicks(2394));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 7,
                column: "CreateDate",
                value: new DateTime(2023, 11, 20, 9, 19, 7, 525, DateTimeKind.Local).AddTicks(2395));

            // Ids 7 and 8 both get offset 2395, so their CreateDate values are identical. Nothing
            // in this migration requires CreateDate to be unique or to rise strictly with Id.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 8,
                column: "CreateDate",
                value: new DateTime(2023, 11, 20, 9, 19, 7, 525, DateTimeKind.Local).AddTicks(2395));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 9,
                column: "CreateDate",
                value: new DateTime(2023, 11, 20, 9, 19, 7, 525, DateTimeKind.Local).AddTicks(2396));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 10,
                column: "CreateDate",
                value: new DateTime(2023, 11, 20, 9, 19, 7, 525, DateTimeKind.Local).AddTicks(2397));

            // Id 11 repeats Id 10's offset of 2397. Repeats like this one and the one at Ids 7 and
            // 8 are written as given, without any check.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 11,
                column: "CreateDate",
                value: new DateTime(2023, 11, 20, 9, 19, 7, 525, DateTimeKind.Local).AddTicks(2397));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 12,
                column: "CreateDate",
                value: new DateTime(2023, 11, 20, 9, 19, 7, 525, DateTimeKind.Local).AddTicks(2398));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 13,
                column: "CreateDate",
                value: new DateTime(2023, 11, 20, 9, 19, 7, 525, DateTimeKind.Local).AddTicks(2399));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 14,
                column: "CreateDate",
                value: new DateTime(2023, 11, 20, 9, 19, 7, 525, DateTimeKind.Local).AddTicks(2399));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 15,
                column: "CreateDate",
                value: new DateTime(2023, 11, 20, 9, 19, 7, 525, DateTimeKind.Local).AddTicks(2400));

            // Id 16 shares offset 2400 with Id 15. If one of these values is edited, the matching
            // Id in Down still holds its own separate value.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 16,
                column: "CreateDate",
                value: new DateTime(2023, 11, 20, 9, 19, 7, 525, DateTimeKind.Local).AddTicks(2400));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 17,
                column: "CreateDate",
                value: new DateTime(2023, 11, 20, 9, 19, 7, 525, DateTimeKind.Local).AddTicks(2401));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 18,
                column: "CreateDate",
                value: new DateTime(2023, 11, 20, 9, 19, 7, 525, DateTimeKind.Local).AddTicks(2402));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 19,
                column: "CreateDate",
                value: new DateTime(2023, 11, 20, 9, 19, 7, 525, DateTimeKind.Local).AddTicks(2402));

            // Id 20 gets 2403. Every call in Up uses the same table, column and key column; only
            // keyValue and the tick offset vary.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 20,
                column: "CreateDate",
                value: new DateTime(2023, 11, 20, 9, 19, 7, 525, DateTimeKind.Local).AddTicks(2403));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 21,
                column: "CreateDate",
                value: new DateTime(2023, 11, 20, 9, 19, 7, 525, DateTimeKind.Local).AddTicks(2404));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 22,
                column: "CreateDate",
                value: new DateTime(2023, 11, 20, 9, 19, 7, 525, DateTimeKind.Local).AddTicks(2404));

            // Id 23 closes Up with offset 2405, only 27 ticks (2.7 microseconds) above Id 1's
            // 2378, so all 23 new values fall within the same millisecond.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 23,
                column: "CreateDate",
                value: new DateTime(2023, 11, 20, 9, 19, 7, 525, DateTimeKind.Local).AddTicks(2405));
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down first turns ToothNumber back into a non-null int. The server can convert a
            // stored character to a number only when that character is a digit. The defaultValue
            // of 0 declares a column default for inserts that supply no ToothNumber, whereas Up
            // declares none. The updates below touch a different table, so their order relative to
            // this step carries no dependency.
            migrationBuilder.AlterColumn<int>(
                name: "ToothNumber",
                table: "DentalStatus",
                type: "int",
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(string),
                oldType: "char(1)");

            // Each UpdateData in Down writes back the CreateDate value that Up replaced for the
            // same Id, so the two lists must stay matched Id for Id. If one side changes without
            // the other, a rollback no longer restores the earlier value. Id 1 gets offset 4457.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2023, 11, 19, 13, 16, 5, 149, DateTimeKind.Local).AddTicks(4457));

            // Id 2's offset of 4475 is 18 ticks (1.8 microseconds) past Id 1. Id 3 then jumps
            // another 5 ticks, to 4480.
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

            // Id 4 repeats Id 3's offset of 4480. From here to Id 23, each step between
            // neighbouring Ids adds zero or one tick.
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

            // Id 10 gets 4485 and Id 11 the same, so, as in Up, restored CreateDate values can
            // tie.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 10,
                column: "CreateDate",
                value: new DateTime(2023, 11, 19, 13, 16, 5, 149, DateTimeKind.Local).AddTicks(4485));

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

            // Id 16 gets 4488, the same offset as Id 17 below.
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

            // Ids 19, 20 and 21 all receive offset 4490, the longest run of equal values in Down.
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

            // Id 23 closes Down with offset 4491, 34 ticks (3.4 microseconds) above Id 1's 4457.
            // After a rollback, all 23 rows again fall within one millisecond and differ only
            // below it.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 23,
                column: "CreateDate",
                value: new DateTime(2023, 11, 19, 13, 16, 5, 149, DateTimeKind.Local).AddTicks(4491));
        }
    }
}
