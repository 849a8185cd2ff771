/*
 * Reshapes one table so its rows can optionally point at a clinic and an office. Up renames the
 * table, adds nullable ClinicId and OfficeId integer columns, indexes each, and ties each to the
 * Id column of Clinics and Offices by a foreign key. Down undoes these steps in reverse order. The
 * attributes bind the migration to ApplicationDbContext and give it the identifier Entity
 * Framework uses to order and record applied migrations.
 */
using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250615105956_UpdateDepartmentserviceDetailgroups")]
    public partial class UpdateDepartmentserviceDetailgroups : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.RenameTable(
                name: "ServiceDetailGroupDepartments",
                newName: "DepartmentServicedetailGroups");

            // The column is nullable so rows already in the table receive null instead of needing
            // a default value; a null ClinicId means the row has no clinic.
            migrationBuilder.AddColumn<int>(
                name: "ClinicId",
                table: "DepartmentServiceDetailGroups",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "OfficeId",
                table: "DepartmentServiceDetailGroups",
                type: "int",
                nullable: true);

            // Each new foreign-key column gets its own index so lookups and joins by clinic or
            // office need not scan the table.
            migrationBuilder.CreateIndex(
                name: "IX_DepartmentServiceDetailGroups_ClinicId",
                table: "DepartmentServiceDetailGroups",
                column: "ClinicId");

            migrationBuilder.CreateIndex(
                name: "IX_DepartmentServiceDetailGroups_OfficeId",
                table: "DepartmentServiceDetailGroups",
                column: "OfficeId");

            // No onDelete argument is passed, so the constraint uses the builder's default
            // referential action instead of cascading deletes.
            migrationBuilder.AddForeignKey(
                name: "FK_DepartmentServiceDetailGroups_Clinics_ClinicId",
                table: "DepartmentServiceDetailGroups",
                column: "ClinicId",
                principalTable: "Clinics",
                principalColumn: "Id");

            migrationBuilder.AddForeignKey(
                name: "FK_DepartmentServiceDetailGroups_Offices_OfficeId",
                table: "DepartmentServiceDetailGroups",
                column: "OfficeId",
                principalTable: "Offices",
                principalColumn: "Id");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign keys are dropped first because a column or index still used by a
            // constraint cannot be removed.
            migrationBuilder.DropForeignKey(
                name: "FK_DepartmentServiceDetailGroups_Clinics_ClinicId",
                table: "DepartmentServiceDetailGroups");

            migrationBuilder.DropForeignKey(
                name: "FK_DepartmentServiceDetailGroups_Offices_OfficeId",
                table: "DepartmentServiceDetailGroups");

            migrationBuilder.DropIndex(
                name: "IX_DepartmentServiceDetailGroups_ClinicId",
                table: "DepartmentServiceDetailGroups");

            migrationBuilder.DropIndex(
                name: "IX_DepartmentServiceDetailGroups_OfficeId",
                table: "DepartmentServiceDetailGroups");

            // Dropping the columns discards any clinic or office links stored in them.
            migrationBuilder.DropColumn(
                name: "ClinicId",
                table: "DepartmentServiceDetailGroups");

            migrationBuilder.DropColumn(
                name: "OfficeId",
                table: "DepartmentServiceDetailGroups");

            // The rename runs last, reversing the first step of Up.
            migrationBuilder.RenameTable(
                name: "DepartmentServicedetailGroups",
                newName: "ServiceDetailGroupDepartments");
        }
    }
}
