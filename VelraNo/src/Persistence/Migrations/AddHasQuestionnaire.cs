/*
 * Schema migration for Entity Framework Core. Up adds a required HasQuestionnaire bit column to
 * CenterServiceDetails and rewrites CreateDate on two ServiceDetailClassifications rows. Down
 * drops that column and restores the earlier CreateDate values.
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
    [Migration("20250804065732_AddHasQuestionnaire")]
    public partial class AddHasQuestionnaire : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The default of false is needed because the column is non-nullable; without it,
            // adding the column to a table that already has rows would fail.
            migrationBuilder.AddColumn<bool>(
                name: "HasQuestionnaire",
                table: "CenterServiceDetails",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Each UpdateData finds its row by Id, here 1 and then 2, and changes only CreateDate.
            migrationBuilder.UpdateData(
                table: "ServiceDetailClassifications",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2025, 8, 4, 10, 27, 27, 42, DateTimeKind.Local).AddTicks(9152));

            migrationBuilder.UpdateData(
                table: "ServiceDetailClassifications",
                keyColumn: "Id",
                keyValue: 2,
                column: "CreateDate",
                value: new DateTime(2025, 8, 4, 10, 27, 27, 42, DateTimeKind.Local).AddTicks(9390));
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any HasQuestionnaire values set since Up ran, and they
            // are not restored.
            migrationBuilder.DropColumn(
                name: "HasQuestionnaire",
                table: "CenterServiceDetails");

            // These write back the CreateDate values that Up replaced, so Down undoes both row
            // updates.
            migrationBuilder.UpdateData(
                table: "ServiceDetailClassifications",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2025, 8, 2, 10, 23, 46, 618, DateTimeKind.Local).AddTicks(9196));

            migrationBuilder.UpdateData(
                table: "ServiceDetailClassifications",
                keyColumn: "Id",
                keyValue: 2,
                column: "CreateDate",
                value: new DateTime(2025, 8, 2, 10, 23, 46, 618, DateTimeKind.Local).AddTicks(9453));
        }
    }
}
