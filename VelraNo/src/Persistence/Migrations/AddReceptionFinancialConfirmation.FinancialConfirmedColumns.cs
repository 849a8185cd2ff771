/*
 * Extends the Receptions table with nullable columns that record a financial confirmation: a flag,
 * the confirming user's id and name, a timestamp and a note. Up adds the five columns and then a
 * foreign key from the user id to Users.Id. Down reverses this in the opposite order, removing the
 * foreign key before the columns.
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
    [Migration("20260114071525_AddReceptionFinancialConfirmation")]
    public partial class AddReceptionFinancialConfirmation : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every added column is nullable, so existing Receptions rows simply get NULL and no
            // default value is needed; the flag can therefore be null, false or true.
            migrationBuilder.AddColumn<bool>(
                name: "FinancialConfirmed",
                table: "Receptions",
                type: "bit",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "FinancialConfirmedByUserId",
                table: "Receptions",
                type: "int",
                nullable: true);

            // The name is stored as its own text column, so it stays on the row even after the
            // foreign key below nulls the user id.
            migrationBuilder.AddColumn<string>(
                name: "FinancialConfirmedByUserName",
                table: "Receptions",
                type: "nvarchar(200)",
                maxLength: 200,
                nullable: true);

            migrationBuilder.AddColumn<DateTime>(
                name: "FinancialConfirmedDateTime",
                table: "Receptions",
                type: "datetime2",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "FinancialConfirmedNote",
                table: "Receptions",
                type: "nvarchar(1000)",
                maxLength: 1000,
                nullable: true);

            // Added last, after the referenced column exists; SetNull clears
            // FinancialConfirmedByUserId when the Users row is deleted, rather than blocking or
            // cascading that delete.
            migrationBuilder.AddForeignKey(
                name: "FK_Receptions_Users_FinancialConfirmedByUserId",
                table: "Receptions",
                column: "FinancialConfirmedByUserId",
                principalTable: "Users",
                principalColumn: "Id",
                onDelete: ReferentialAction.SetNull);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Runs first because FinancialConfirmedByUserId cannot be dropped while this
            // constraint still references it.
            migrationBuilder.DropForeignKey(
                name: "FK_Receptions_Users_FinancialConfirmedByUserId",
                table: "Receptions");

            // Dropping the columns discards any confirmation data already stored in them.
            migrationBuilder.DropColumn(
                name: "FinancialConfirmed",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "FinancialConfirmedByUserId",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "FinancialConfirmedByUserName",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "FinancialConfirmedDateTime",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "FinancialConfirmedNote",
                table: "Receptions");
        }
    }
}
