/*
 * Adds a nullable integer column, UsedReasonForReferenceIdForPrescribeDrug, to the Receptions
 * table and sets CreateDate on the SubsidiaryNumberType rows with Id 1 through 23. The EF Core
 * migrations runner calls Up when applying the migration and Down when reverting it. Each change
 * in one method has its opposite in the other: the column added in Up is dropped in Down, and both
 * methods write their own fixed CreateDate values to the same 23 rows. The two tables are changed
 * independently, so the column step and the row updates do not depend on each other's order.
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
    [Migration("20231121075400_AddUsedReasonForReferenceForPrescribeDrugToReception")]
    public partial class AddUsedReasonForReferenceForPrescribeDrugToReception : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Declared nullable so the column can be added to a table that already has rows: every
            // existing Receptions row gets NULL, and no default value is needed. The store type is
            // given as int outright rather than left to the provider's mapping. This migration
            // adds no foreign key or index for the column, so the database does not check its
            // value against any other table.
            migrationBuilder.AddColumn<int>(
                name: "UsedReasonForReferenceIdForPrescribeDrug",
                table: "Receptions",
                type: "int",
                nullable: true);

            // Each UpdateData call emits one UPDATE that matches a single row by its Id key and
            // writes only the CreateDate column, leaving the row's other columns as they are. The
            // calls that follow cover Ids 1 to 23 in order, one call per row.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5212));

            // The DateTime is built to millisecond precision and AddTicks adds the rest. A tick is
            // 100 nanoseconds, so AddTicks(5228) adds 522.8 microseconds on top of the 489
            // milliseconds. Every tick count in this file is below 10,000, the number of ticks in
            // one millisecond, so the adjustment never carries into the millisecond field.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 2,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5228));

            // DateTimeKind.Local sets the Kind flag on the value handed to the builder; how that
            // flag is treated when the value is written depends on the provider and the column
            // type, not on anything in this method.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 3,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5229));

            // In Up, all 23 values differ only in their tick offset, and the offsets never
            // decrease as the Id rises. Sorting these rows by CreateDate therefore gives the same
            // order as sorting by Id, apart from ties.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 4,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5232));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 5,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5234));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 6,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5236));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 7,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5237));

            // Id 8 receives exactly the same value as Id 7, both ending in 5237 ticks, so
            // CreateDate cannot tell these two rows apart; nothing in this migration requires the
            // column to hold distinct values.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 8,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5237));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 9,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5238));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 10,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5239));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 11,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5239));

            // Ids 12 and 13 also share a value, as do later pairs such as 14 and 15 or 22 and 23.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 12,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5240));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 13,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5240));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 14,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5241));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 15,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5241));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 16,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5242));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 17,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5242));

            // The offset steps from 5242 for Id 17 to 5244 here. The steps between neighbouring
            // Ids range from zero to a few ticks, and the largest is the 16-tick step from Id 1 to
            // Id 2.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 18,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5244));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 19,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5244));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 20,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5245));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 21,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5245));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 22,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5246));

            // Id 23 is the last row written, and Up touches no higher Id, so any
            // SubsidiaryNumberType row outside 1 to 23 keeps its CreateDate.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 23,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5246));
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column removes whatever values were stored in it. Running Down and then
            // Up again brings the column back with NULL in every row, not with the earlier values.
            migrationBuilder.DropColumn(
                name: "UsedReasonForReferenceIdForPrescribeDrug",
                table: "Receptions");

            // Down writes its own fixed CreateDate for each of the same 23 Ids, with tick offsets
            // from 2378 to 2405. It does not read the current values, so whatever CreateDate a row
            // holds before Down runs is overwritten.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2023, 11, 20, 9, 19, 7, 525, DateTimeKind.Local).AddTicks(2378));

            // Id 2 sits 12 ticks after Id 1 (2390 against 2378), which is the largest step in
            // Down; every later Id adds zero or one tick to the value before it.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 2,
                column: "CreateDate",
                value: new DateTime(2023, 11, 20, 9, 19, 7, 525, DateTimeKind.Local).AddTicks(2390));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 3,
                column: "CreateDate",
                value: new DateTime(2023, 11, 20, 9, 19, 7, 525, DateTimeKind.Local).AddTicks(2391));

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

            // Id 8 again repeats the value of Id 7 (2395 ticks), so the tie at this pair exists in
            // both Up and Down.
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

            // Ids 18 and 19 share 2402 ticks. The ties in Down fall on pairs 7–8, 10–11, 13–14,
            // 15–16, 18–19 and 21–22, which are not the same pairs as in Up apart from 7–8, 10–11
            // and 18–19.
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

            // Id 23 closes Down. After it runs, every row from 1 to 23 holds its Down value, and
            // Receptions no longer has the column that Up added.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 23,
                column: "CreateDate",
                value: new DateTime(2023, 11, 20, 9, 19, 7, 525, DateTimeKind.Local).AddTicks(2405));
        }
    }
}
