/*
 * Switches the delete rule on six foreign keys of the AssistantDepartments, DoctorDepartments and
 * SecretaryDepartments join tables from cascading to no action, and back again. Up and Down follow
 * the same pattern. They first drop all six constraints by name, then add them again with the same
 * names, columns and principal tables but a different onDelete rule. onUpdate stays NoAction in
 * both directions. The drops must come before the adds, because each constraint is re-created
 * under the name it already has. After Up, the database refuses to delete a department, user or
 * doctor that a join row still references, instead of removing those rows.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations;

/// <inheritdoc />
[DbContext(typeof(ApplicationDbContext))]
[Migration("20240922072303_UpdateSecAsDocDepartmentConfig")]
public partial class UpdateSecAsDocDepartmentConfig : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Each drop names the exact constraint that is re-added below. If a name here does not
        // match a constraint in the database, the drop fails and the migration does not complete.
        migrationBuilder.DropForeignKey(
            name: "FK_AssistantDepartments_Departments_DepartmentId",
            table: "AssistantDepartments");

        migrationBuilder.DropForeignKey(
            name: "FK_AssistantDepartments_Users_AssistantId",
            table: "AssistantDepartments");

        migrationBuilder.DropForeignKey(
            name: "FK_DoctorDepartments_Departments_DepartmentId",
            table: "DoctorDepartments");

        migrationBuilder.DropForeignKey(
            name: "FK_DoctorDepartments_Doctors_DoctorId",
            table: "DoctorDepartments");

        migrationBuilder.DropForeignKey(
            name: "FK_SecretaryDepartments_Departments_DepartmentId",
            table: "SecretaryDepartments");

        migrationBuilder.DropForeignKey(
            name: "FK_SecretaryDepartments_Users_SecretaryId",
            table: "SecretaryDepartments");

        // NoAction on delete means a Departments row that still has AssistantDepartments rows
        // cannot be deleted until those rows are removed first. Under Cascade, they were deleted
        // along with it.
        migrationBuilder.AddForeignKey(
            name: "FK_AssistantDepartments_Departments_DepartmentId",
            table: "AssistantDepartments",
            column: "DepartmentId",
            principalTable: "Departments",
            principalColumn: "Id",
            onDelete: ReferentialAction.NoAction,
            onUpdate: ReferentialAction.NoAction);

        // AssistantId points at Users, so this rule also blocks deleting any user who is still
        // listed in AssistantDepartments.
        migrationBuilder.AddForeignKey(
            name: "FK_AssistantDepartments_Users_AssistantId",
            table: "AssistantDepartments",
            column: "AssistantId",
            principalTable: "Users",
            principalColumn: "Id",
            onDelete: ReferentialAction.NoAction,
            onUpdate: ReferentialAction.NoAction);

        migrationBuilder.AddForeignKey(
            name: "FK_DoctorDepartments_Departments_DepartmentId",
            table: "DoctorDepartments",
            column: "DepartmentId",
            principalTable: "Departments",
            principalColumn: "Id",
            onDelete: ReferentialAction.NoAction,
            onUpdate: ReferentialAction.NoAction);

        // DoctorId references Doctors rather than Users, unlike the assistant and secretary links.
        migrationBuilder.AddForeignKey(
            name: "FK_DoctorDepartments_Doctors_DoctorId",
            table: "DoctorDepartments",
            column: "DoctorId",
            principalTable: "Doctors",
            principalColumn: "Id",
            onDelete: ReferentialAction.NoAction,
            onUpdate: ReferentialAction.NoAction);

        migrationBuilder.AddForeignKey(
            name: "FK_SecretaryDepartments_Departments_DepartmentId",
            table: "SecretaryDepartments",
            column: "DepartmentId",
            principalTable: "Departments",
            principalColumn: "Id",
            onDelete: ReferentialAction.NoAction,
            onUpdate: ReferentialAction.NoAction);

        // SecretaryId references Users, like the assistant link. A Users row named in either join
        // table now cannot be deleted while those rows exist.
        migrationBuilder.AddForeignKey(
            name: "FK_SecretaryDepartments_Users_SecretaryId",
            table: "SecretaryDepartments",
            column: "SecretaryId",
            principalTable: "Users",
            principalColumn: "Id",
            onDelete: ReferentialAction.NoAction,
            onUpdate: ReferentialAction.NoAction);
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // Down reverses Up with the same drop-then-add order. It expects Up's six constraints to
        // exist under these names.
        migrationBuilder.DropForeignKey(
            name: "FK_AssistantDepartments_Departments_DepartmentId",
            table: "AssistantDepartments");

        migrationBuilder.DropForeignKey(
            name: "FK_AssistantDepartments_Users_AssistantId",
            table: "AssistantDepartments");

        migrationBuilder.DropForeignKey(
            name: "FK_DoctorDepartments_Departments_DepartmentId",
            table: "DoctorDepartments");

        migrationBuilder.DropForeignKey(
            name: "FK_DoctorDepartments_Doctors_DoctorId",
            table: "DoctorDepartments");

        migrationBuilder.DropForeignKey(
            name: "FK_SecretaryDepartments_Departments_DepartmentId",
            table: "SecretaryDepartments");

        migrationBuilder.DropForeignKey(
            name: "FK_SecretaryDepartments_Users_SecretaryId",
            table: "SecretaryDepartments");

        // Cascade brings back automatic removal: deleting a department deletes its
        // AssistantDepartments rows along with it.
        migrationBuilder.AddForeignKey(
            name: "FK_AssistantDepartments_Departments_DepartmentId",
            table: "AssistantDepartments",
            column: "DepartmentId",
            principalTable: "Departments",
            principalColumn: "Id",
            onDelete: ReferentialAction.Cascade,
            onUpdate: ReferentialAction.NoAction);

        migrationBuilder.AddForeignKey(
            name: "FK_AssistantDepartments_Users_AssistantId",
            table: "AssistantDepartments",
            column: "AssistantId",
            principalTable: "Users",
            principalColumn: "Id",
            onDelete: ReferentialAction.Cascade,
            onUpdate: ReferentialAction.NoAction);

        migrationBuilder.AddForeignKey(
            name: "FK_DoctorDepartments_Departments_DepartmentId",
            table: "DoctorDepartments",
            column: "DepartmentId",
            principalTable: "Departments",
            principalColumn: "Id",
            onDelete: ReferentialAction.Cascade,
            onUpdate: ReferentialAction.NoAction);

        // With Cascade, deleting a Doctors row also deletes every DoctorDepartments row that names
        // it.
        migrationBuilder.AddForeignKey(
            name: "FK_DoctorDepartments_Doctors_DoctorId",
            table: "DoctorDepartments",
            column: "DoctorId",
            principalTable: "Doctors",
            principalColumn: "Id",
            onDelete: ReferentialAction.Cascade,
            onUpdate: ReferentialAction.NoAction);

        migrationBuilder.AddForeignKey(
            name: "FK_SecretaryDepartments_Departments_DepartmentId",
            table: "SecretaryDepartments",
            column: "DepartmentId",
            principalTable: "Departments",
            principalColumn: "Id",
            onDelete: ReferentialAction.Cascade,
            onUpdate: ReferentialAction.NoAction);

        // After this last add, all six constraints again cascade on delete, while onUpdate stays
        // NoAction as it was in Up.
        migrationBuilder.AddForeignKey(
            name: "FK_SecretaryDepartments_Users_SecretaryId",
            table: "SecretaryDepartments",
            column: "SecretaryId",
            principalTable: "Users",
            principalColumn: "Id",
            onDelete: ReferentialAction.Cascade,
            onUpdate: ReferentialAction.NoAction);
    }
}
