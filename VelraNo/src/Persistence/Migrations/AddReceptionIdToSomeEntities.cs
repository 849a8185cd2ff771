/*
 * Links rows in four patient-related tables to a reception record by adding an optional
 * ReceptionId column to each table, indexing it and constraining it to Receptions.Id. Up works in
 * three passes: columns first, then indexes, then foreign keys, so each step finds what it depends
 * on already in place. Down undoes the same work in reverse order, with foreign keys first and
 * columns last, and leaves the four tables as they were before Up. Any reception links stored in
 * the new columns are lost when Down runs.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250518055059_AddReceptionIdToSomeEntities")]
    public partial class AddReceptionIdToSomeEntities : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so existing rows get NULL and need no default value. A row
            // with NULL refers to no reception, and the foreign key added below does not check it.
            migrationBuilder.AddColumn<int>(
                name: "ReceptionId",
                table: "TextLaboratoryValue",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "ReceptionId",
                table: "PatientInterests",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "ReceptionId",
                table: "PatientDiseases",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "ReceptionId",
                table: "PatientAllergies",
                type: "int",
                nullable: true);

            // Indexes are created only after all four columns exist. Each one lets lookups and
            // joins by ReceptionId avoid scanning the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_TextLaboratoryValue_ReceptionId",
                table: "TextLaboratoryValue",
                column: "ReceptionId");

            migrationBuilder.CreateIndex(
                name: "IX_PatientInterests_ReceptionId",
                table: "PatientInterests",
                column: "ReceptionId");

            migrationBuilder.CreateIndex(
                name: "IX_PatientDiseases_ReceptionId",
                table: "PatientDiseases",
                column: "ReceptionId");

            migrationBuilder.CreateIndex(
                name: "IX_PatientAllergies_ReceptionId",
                table: "PatientAllergies",
                column: "ReceptionId");

            // No onDelete is given, so EF Core applies its default of no referential action.
            // Deleting a Reception that any of these rows still points to is rejected by the
            // database rather than cascading or clearing the link.
            migrationBuilder.AddForeignKey(
                name: "FK_PatientAllergies_Receptions_ReceptionId",
                table: "PatientAllergies",
                column: "ReceptionId",
                principalTable: "Receptions",
                principalColumn: "Id");

            migrationBuilder.AddForeignKey(
                name: "FK_PatientDiseases_Receptions_ReceptionId",
                table: "PatientDiseases",
                column: "ReceptionId",
                principalTable: "Receptions",
                principalColumn: "Id");

            migrationBuilder.AddForeignKey(
                name: "FK_PatientInterests_Receptions_ReceptionId",
                table: "PatientInterests",
                column: "ReceptionId",
                principalTable: "Receptions",
                principalColumn: "Id");

            migrationBuilder.AddForeignKey(
                name: "FK_TextLaboratoryValue_Receptions_ReceptionId",
                table: "TextLaboratoryValue",
                column: "ReceptionId",
                principalTable: "Receptions",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Foreign keys are removed first because the database will not drop an index or column
            // that a constraint still depends on.
            migrationBuilder.DropForeignKey(
                name: "FK_PatientAllergies_Receptions_ReceptionId",
                table: "PatientAllergies");

            migrationBuilder.DropForeignKey(
                name: "FK_PatientDiseases_Receptions_ReceptionId",
                table: "PatientDiseases");

            migrationBuilder.DropForeignKey(
                name: "FK_PatientInterests_Receptions_ReceptionId",
                table: "PatientInterests");

            migrationBuilder.DropForeignKey(
                name: "FK_TextLaboratoryValue_Receptions_ReceptionId",
                table: "TextLaboratoryValue");

            // Each index covers only its table's ReceptionId column, so it is removed before that
            // column is dropped below.
            migrationBuilder.DropIndex(
                name: "IX_TextLaboratoryValue_ReceptionId",
                table: "TextLaboratoryValue");

            migrationBuilder.DropIndex(
                name: "IX_PatientInterests_ReceptionId",
                table: "PatientInterests");

            migrationBuilder.DropIndex(
                name: "IX_PatientDiseases_ReceptionId",
                table: "PatientDiseases");

            migrationBuilder.DropIndex(
                name: "IX_PatientAllergies_ReceptionId",
                table: "PatientAllergies");

            // Dropping the columns discards every stored ReceptionId value. Running Up again
            // brings the columns back empty, with NULL in every row.
            migrationBuilder.DropColumn(
                name: "ReceptionId",
                table: "TextLaboratoryValue");

            migrationBuilder.DropColumn(
                name: "ReceptionId",
                table: "PatientInterests");

            migrationBuilder.DropColumn(
                name: "ReceptionId",
                table: "PatientDiseases");

            migrationBuilder.DropColumn(
                name: "ReceptionId",
                table: "PatientAllergies");
        }
    }
}
