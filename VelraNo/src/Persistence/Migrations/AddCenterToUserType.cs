/*
 * An Entity Framework Core migration that gives UserType two optional links, ClinicId and
 * OfficeId, each indexed and tied by a foreign key to the Id column of Clinics and Offices. Up
 * adds the columns, then their indexes, then the constraints. Down undoes these steps in reverse.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250211183336_AddCenterToUserType")]
    public partial class AddCenterToUserType : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Both columns are nullable, so existing UserType rows stay valid with NULL and need
            // no default value.
            migrationBuilder.AddColumn<int>(
                name: "ClinicId",
                table: "UserType",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "OfficeId",
                table: "UserType",
                type: "int",
                nullable: true);

            // Each foreign-key column gets its own index, built before the constraints are added.
            migrationBuilder.CreateIndex(
                name: "IX_UserType_ClinicId",
                table: "UserType",
                column: "ClinicId");

            migrationBuilder.CreateIndex(
                name: "IX_UserType_OfficeId",
                table: "UserType",
                column: "OfficeId");

            // A non-null ClinicId must match an existing Clinics.Id, while NULL leaves the row
            // unlinked; OfficeId follows the same rule against Offices.
            migrationBuilder.AddForeignKey(
                name: "FK_UserType_Clinics_ClinicId",
                table: "UserType",
                column: "ClinicId",
                principalTable: "Clinics",
                principalColumn: "Id");

            migrationBuilder.AddForeignKey(
                name: "FK_UserType_Offices_OfficeId",
                table: "UserType",
                column: "OfficeId",
                principalTable: "Offices",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Constraints are dropped first, since they depend on the indexed columns removed
            // below.
            migrationBuilder.DropForeignKey(
                name: "FK_UserType_Clinics_ClinicId",
                table: "UserType");

            migrationBuilder.DropForeignKey(
                name: "FK_UserType_Offices_OfficeId",
                table: "UserType");

            migrationBuilder.DropIndex(
                name: "IX_UserType_ClinicId",
                table: "UserType");

            migrationBuilder.DropIndex(
                name: "IX_UserType_OfficeId",
                table: "UserType");

            // Columns go last, and any clinic or office links they held are lost.
            migrationBuilder.DropColumn(
                name: "ClinicId",
                table: "UserType");

            migrationBuilder.DropColumn(
                name: "OfficeId",
                table: "UserType");
        }
    }
}
