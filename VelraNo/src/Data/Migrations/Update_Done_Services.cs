/*
 * Moves the tooth fields from ServiceDetails onto DoneServices, removes the two dental history
 * tables, and then resets CreateDate on the SubsidiaryNumberType rows with Ids 1 through 23. Up
 * runs its operations in the order listed. The drops come before the column changes, and the data
 * updates come last. The DbContext attribute binds the migration to ApplicationDbContext. The
 * Migration attribute supplies the id that EF Core sorts by to decide where this migration runs
 * relative to the others.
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
    [Migration("20231118104142_Update_Done_Services")]
    public partial class Update_Done_Services : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The link table is dropped before DentalHistories. If it holds a foreign key to that
            // table, dropping DentalHistories first would be refused by the database.
            migrationBuilder.DropTable(
                name: "DentalHistoryDoneServices");

            // The table is dropped with all of its rows. Up has no step that copies them anywhere
            // else first.
            migrationBuilder.DropTable(
                name: "DentalHistories");

            // Dropping the column deletes the values stored in it. The ToothNumber column added to
            // DoneServices below is not filled from them, so those values are not carried over.
            migrationBuilder.DropColumn(
                name: "ToothNumber",
                table: "ServiceDetails");

            // Each of the three new columns is a non-nullable int with defaultValue 0. A NOT NULL
            // column can only be added to a table that already has rows if there is a default, so
            // every existing DoneServices row reads 0 here.
            migrationBuilder.AddColumn<int>(
                name: "ToothLocation",
                table: "DoneServices",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // This has the same name as the column dropped from ServiceDetails, but it starts
            // empty. For example, a service that had ToothNumber 14 on its ServiceDetails row now
            // shows 0 on its DoneServices row.
            migrationBuilder.AddColumn<int>(
                name: "ToothNumber",
                table: "DoneServices",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // As with the other two columns, a 0 in an existing row comes from the default and not
            // from recorded data.
            migrationBuilder.AddColumn<int>(
                name: "ToothType",
                table: "DoneServices",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // Each UpdateData call sets CreateDate on the single row whose Id equals keyValue. The
            // value is a fixed base time plus a tick offset, where one tick is 100 ns. For
            // example, AddTicks(299) puts row 1 at 29.9 microseconds past the base time.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(299));

            // Row 2 gets 314 ticks, which is 15 ticks or 1.5 microseconds after row 1.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 2,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(314));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 3,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(315));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 4,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(316));

            // Row 5 gets the same 316 ticks as row 4, so the two rows end up with identical
            // CreateDate values. Sorting by CreateDate alone cannot put them in a fixed order.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 5,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(316));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 6,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(317));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 7,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(318));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 8,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(319));

            // Rows 8 and 9 share 319 ticks, and rows 11 and 12 share 321 in the same way.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 9,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(319));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 10,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(320));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 11,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(321));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 12,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(321));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 13,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(322));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 14,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(322));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 15,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(323));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 16,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(323));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 17,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(324));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 18,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(325));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 19,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(325));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 20,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(326));

            // The spacing widens here: row 20 has 326 ticks, row 21 has 329, and row 22 jumps to
            // 333.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 21,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(329));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 22,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(333));

            // This is the last of the 23 updates. Rows with Ids outside 1 to 23 keep whatever
            // CreateDate they already had. Across the whole set, offsets run from 299 to 334
            // ticks, a spread of 35 ticks or 3.5 microseconds.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 23,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(334));
        }
    }
}
