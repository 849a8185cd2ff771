/*
 * An Entity Framework Core migration that adds four bigint columns to the DoneServices table in Up
 * and drops the same four in Down. Three columns are required and default to 0, so rows that
 * already exist get 0. DiffAmount is nullable, so existing rows get null.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240221081346_UpdateDoneService_InsurancesAmountAdded")]
    public partial class UpdateDoneService_InsurancesAmountAdded : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable with no default, so existing rows keep null rather than 0.
            migrationBuilder.AddColumn<long>(
                name: "DiffAmount",
                table: "DoneServices",
                type: "bigint",
                nullable: true);

            // A required column added to a table that may have rows needs a default, so every
            // existing row is filled with 0.
            migrationBuilder.AddColumn<long>(
                name: "InsuranceShareAmount",
                table: "DoneServices",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "PatientShare",
                table: "DoneServices",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddColumn<long>(
                name: "ServiceDiffPrice",
                table: "DoneServices",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping these columns deletes any values stored in them.
            migrationBuilder.DropColumn(
                name: "DiffAmount",
                table: "DoneServices");

            migrationBuilder.DropColumn(
                name: "InsuranceShareAmount",
                table: "DoneServices");

            migrationBuilder.DropColumn(
                name: "PatientShare",
                table: "DoneServices");

            migrationBuilder.DropColumn(
                name: "ServiceDiffPrice",
                table: "DoneServices");
        }
    }
}
