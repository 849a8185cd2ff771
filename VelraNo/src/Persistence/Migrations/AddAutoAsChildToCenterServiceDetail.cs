/*
 * Adds a required true/false column, AutoAddAsChild, to CenterServiceDetails and overwrites
 * CreateDate on ServiceDetailClassifications rows with Id 1 and 2. EF Core runs Up when applying
 * and Down when reverting; the attributes bind it to ApplicationDbContext and supply the id that
 * orders it among migrations.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250813084247_AddAutoAsChildToCenterServiceDetail")]
    public partial class AddAutoAsChildToCenterServiceDetail : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The default of false fills every existing row, which lets a non-null bit column be
            // added to a table that already holds data.
            migrationBuilder.AddColumn<bool>(
                name: "AutoAddAsChild",
                table: "CenterServiceDetails",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // UpdateData matches rows only by Id, so it touches at most the single row with Id 1.
            migrationBuilder.UpdateData(
                table: "ServiceDetailClassifications",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2025, 8, 13, 12, 12, 42, 685, DateTimeKind.Local).AddTicks(2232));

            migrationBuilder.UpdateData(
                table: "ServiceDetailClassifications",
                keyColumn: "Id",
                keyValue: 2,
                column: "CreateDate",
                value: new DateTime(2025, 8, 13, 12, 12, 42, 685, DateTimeKind.Local).AddTicks(2457));
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards its stored values, so reapplying Up resets every row to
            // false.
            migrationBuilder.DropColumn(
                name: "AutoAddAsChild",
                table: "CenterServiceDetails");

            // Writes back the earlier CreateDate values for rows 1 and 2, undoing the two updates
            // in Up.
            migrationBuilder.UpdateData(
                table: "ServiceDetailClassifications",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2025, 8, 11, 15, 44, 35, 362, DateTimeKind.Local).AddTicks(9813));

            migrationBuilder.UpdateData(
                table: "ServiceDetailClassifications",
                keyColumn: "Id",
                keyValue: 2,
                column: "CreateDate",
                value: new DateTime(2025, 8, 11, 15, 44, 35, 363, DateTimeKind.Local).AddTicks(65));
        }
    }
}
