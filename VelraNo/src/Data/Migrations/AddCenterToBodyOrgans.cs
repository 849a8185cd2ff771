/*
 * Links body organ rows to clinics and offices, and pins the tooth number columns to an explicit
 * one-character type. Up adds two nullable foreign key columns to BodyOrgans, indexes them and
 * ties them to Clinics and Offices. It also changes the ToothNumber columns in DoneServices and
 * DentalStatus. Down undoes these steps in reverse order.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240727060506_AddCenterToBodyOrgans")]
    public partial class AddCenterToBodyOrgans : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Only the declared store type changes from bare char to char(1). The column stays a
            // nullable string, so existing tooth numbers are kept.
            migrationBuilder.AlterColumn<string>(
                name: "ToothNumber",
                table: "DoneServices",
                type: "char(1)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "char",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "ToothNumber",
                table: "DentalStatus",
                type: "char(1)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "char",
                oldNullable: true);

            // Both new columns are nullable, so existing BodyOrgans rows get NULL and need no
            // default value. A row may belong to a clinic, an office, both or neither.
            migrationBuilder.AddColumn<int>(
                name: "ClinicId",
                table: "BodyOrgans",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "OfficeId",
                table: "BodyOrgans",
                type: "int",
                nullable: true);

            // Each foreign key column gets its own index, which serves lookups by clinic or office
            // and the key checks run when a referenced row is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_BodyOrgans_ClinicId",
                table: "BodyOrgans",
                column: "ClinicId");

            migrationBuilder.CreateIndex(
                name: "IX_BodyOrgans_OfficeId",
                table: "BodyOrgans",
                column: "OfficeId");

            // With NoAction, deleting a Clinic that any BodyOrgans row still references fails; it
            // neither cascades nor sets the key to NULL. Rows with a NULL ClinicId never block
            // such a delete.
            migrationBuilder.AddForeignKey(
                name: "FK_BodyOrgans_Clinics_ClinicId",
                table: "BodyOrgans",
                column: "ClinicId",
                principalTable: "Clinics",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);

            migrationBuilder.AddForeignKey(
                name: "FK_BodyOrgans_Offices_OfficeId",
                table: "BodyOrgans",
                column: "OfficeId",
                principalTable: "Offices",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraints are dropped before the indexes and columns they depend on; dropping
            // a column first would fail while a key still references it.
            migrationBuilder.DropForeignKey(
                name: "FK_BodyOrgans_Clinics_ClinicId",
                table: "BodyOrgans");

            migrationBuilder.DropForeignKey(
                name: "FK_BodyOrgans_Offices_OfficeId",
                table: "BodyOrgans");

            migrationBuilder.DropIndex(
                name: "IX_BodyOrgans_ClinicId",
                table: "BodyOrgans");

            migrationBuilder.DropIndex(
                name: "IX_BodyOrgans_OfficeId",
                table: "BodyOrgans");

            // Dropping the columns discards every clinic and office link stored in BodyOrgans, so
            // a later Up starts again with all NULLs.
            migrationBuilder.DropColumn(
                name: "ClinicId",
                table: "BodyOrgans");

            migrationBuilder.DropColumn(
                name: "OfficeId",
                table: "BodyOrgans");

            // This restores the bare char type; the data itself is unchanged.
            migrationBuilder.AlterColumn<string>(
                name: "ToothNumber",
                table: "DoneServices",
                type: "char",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "char(1)",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "ToothNumber",
                table: "DentalStatus",
                type: "char",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "char(1)",
                oldNullable: true);
        }
    }
}
