/*
 * Extends the Receptions table with a print counter, a status column and a record of when and by
 * whom the status last changed, and removes them again on rollback. Up adds four columns, then an
 * index and a foreign key from StatusChangerId to Users.Id. Down drops the foreign key and index
 * before the columns, because a column cannot be dropped while a constraint or index still refers
 * to it.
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
    [Migration("20250619074400_AddReceptionStatus2")]
    public partial class AddReceptionStatus2 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Non-nullable with a default of 0, so existing rows are filled with 0 when the column
            // is added.
            migrationBuilder.AddColumn<int>(
                name: "LabReportPrintCount",
                table: "Receptions",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // Nullable, so existing rows, which have no recorded status change, hold NULL.
            migrationBuilder.AddColumn<DateTime>(
                name: "StatusChangedAt",
                table: "Receptions",
                type: "datetime2",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "StatusChangerId",
                table: "Receptions",
                type: "int",
                nullable: true);

            // Existing rows receive 1 because the column is non-nullable; no foreign key is
            // created for this column.
            migrationBuilder.AddColumn<int>(
                name: "StausId",
                table: "Receptions",
                type: "int",
                nullable: false,
                defaultValue: 1);

            migrationBuilder.CreateIndex(
                name: "IX_Receptions_StatusChangerId",
                table: "Receptions",
                column: "StatusChangerId");

            // With NoAction, the database refuses to delete a user while any reception's
            // StatusChangerId still points to it.
            migrationBuilder.AddForeignKey(
                name: "FK_Receptions_Users_StatusChangerId",
                table: "Receptions",
                column: "StatusChangerId",
                principalTable: "Users",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_Receptions_Users_StatusChangerId",
                table: "Receptions");

            migrationBuilder.DropIndex(
                name: "IX_Receptions_StatusChangerId",
                table: "Receptions");

            // Dropping these columns discards their data, so rolling back loses all stored print
            // counts and statuses.
            migrationBuilder.DropColumn(
                name: "LabReportPrintCount",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "StatusChangedAt",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "StatusChangerId",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "StausId",
                table: "Receptions");
        }
    }
}
