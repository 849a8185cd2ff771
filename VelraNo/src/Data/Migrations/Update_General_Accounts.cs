/*
 * Entity Framework Core migration that adds two optional integer columns, ClinicId and OfficeId,
 * to GeneralAccounts, indexes each one, and ties them by foreign key to the Id columns of Clinics
 * and Offices. Up builds these in the order columns, indexes, keys, and Down removes them in the
 * reverse order.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240526071408_Update_General_Accounts")]
    public partial class Update_General_Accounts : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing GeneralAccounts rows take null here and need no default value
            // or backfill.
            migrationBuilder.AddColumn<int>(
                name: "ClinicId",
                table: "GeneralAccounts",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "OfficeId",
                table: "GeneralAccounts",
                type: "int",
                nullable: true);

            // Each new key column gets its own index so lookups and joins by ClinicId or OfficeId
            // need not scan the table.
            migrationBuilder.CreateIndex(
                name: "IX_GeneralAccounts_ClinicId",
                table: "GeneralAccounts",
                column: "ClinicId");

            migrationBuilder.CreateIndex(
                name: "IX_GeneralAccounts_OfficeId",
                table: "GeneralAccounts",
                column: "OfficeId");

            // No onDelete argument is passed, so the migration builder's default referential
            // action applies to both keys.
            migrationBuilder.AddForeignKey(
                name: "FK_GeneralAccounts_Clinics_ClinicId",
                table: "GeneralAccounts",
                column: "ClinicId",
                principalTable: "Clinics",
                principalColumn: "Id");

            migrationBuilder.AddForeignKey(
                name: "FK_GeneralAccounts_Offices_OfficeId",
                table: "GeneralAccounts",
                column: "OfficeId",
                principalTable: "Offices",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign keys go first because the columns they constrain cannot be dropped while
            // a constraint still references them.
            migrationBuilder.DropForeignKey(
                name: "FK_GeneralAccounts_Clinics_ClinicId",
                table: "GeneralAccounts");

            migrationBuilder.DropForeignKey(
                name: "FK_GeneralAccounts_Offices_OfficeId",
                table: "GeneralAccounts");

            migrationBuilder.DropIndex(
                name: "IX_GeneralAccounts_ClinicId",
                table: "GeneralAccounts");

            migrationBuilder.DropIndex(
                name: "IX_GeneralAccounts_OfficeId",
                table: "GeneralAccounts");

            // Dropping the columns discards any clinic or office links stored in them.
            migrationBuilder.DropColumn(
                name: "ClinicId",
                table: "GeneralAccounts");

            migrationBuilder.DropColumn(
                name: "OfficeId",
                table: "GeneralAccounts");
        }
    }
}
