/*
 * EF Core migration that lets each CenterPatients row optionally reference a PatientGroups row. Up
 * adds the GroupId column, indexes it, then links it by foreign key; Down undoes these steps in
 * reverse order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Migrations;

[DbContext(typeof(ApplicationDbContext))]
[Migration("20250325082900_AddPatientGroup2")]
public partial class AddPatientGroup2 : Migration
{
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        // Nullable, so existing patient rows stay valid without a group value.
        migrationBuilder.AddColumn<int>(
            name: "GroupId",
            table: "CenterPatients",
            type: "int",
            nullable: true);

        migrationBuilder.CreateIndex(
            name: "IX_CenterPatients_GroupId",
            table: "CenterPatients",
            column: "GroupId");

        // Links GroupId to PatientGroups.Id; a null GroupId means the patient has no group.
        migrationBuilder.AddForeignKey(
            name: "FK_CenterPatients_PatientGroups_GroupId",
            table: "CenterPatients",
            column: "GroupId",
            principalTable: "PatientGroups",
            principalColumn: "Id");
    }

    protected override void Down(MigrationBuilder migrationBuilder)
    {
        // The foreign key is dropped first, because the index and column it relies on cannot be
        // removed while it exists.
        migrationBuilder.DropForeignKey(
            name: "FK_CenterPatients_PatientGroups_GroupId",
            table: "CenterPatients");

        migrationBuilder.DropIndex(
            name: "IX_CenterPatients_GroupId",
            table: "CenterPatients");

        migrationBuilder.DropColumn(
            name: "GroupId",
            table: "CenterPatients");
    }
}
