/*
 * An Entity Framework Core migration that gives both SupplementaryInsuranceContracts and
 * InsuranceContracts an optional PatientGroupId column, indexes it, and links it by foreign key to
 * PatientGroups.Id. Up adds the columns before the indexes and keys that refer to them. Down
 * undoes the same steps in reverse dependency order, leaving both tables as they were before Up.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260310110835_AddPatientGroupToContracts")]
    public partial class AddPatientGroupToContracts : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is nullable, existing contract rows simply hold null, so it can
            // be added to populated tables without a default value.
            migrationBuilder.AddColumn<int>(
                name: "PatientGroupId",
                table: "SupplementaryInsuranceContracts",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "PatientGroupId",
                table: "InsuranceContracts",
                type: "int",
                nullable: true);

            // Each new column gets its own index, so lookups and joins on the group, and checks
            // done for the foreign key, avoid scanning the whole table.
            migrationBuilder.CreateIndex(
                name: "IX_SupplementaryInsuranceContracts_PatientGroupId",
                table: "SupplementaryInsuranceContracts",
                column: "PatientGroupId");

            migrationBuilder.CreateIndex(
                name: "IX_InsuranceContracts_PatientGroupId",
                table: "InsuranceContracts",
                column: "PatientGroupId");

            // The keys are added only after the columns exist. No onDelete argument is passed, so
            // the library's default referential action applies.
            migrationBuilder.AddForeignKey(
                name: "FK_InsuranceContracts_PatientGroups_PatientGroupId",
                table: "InsuranceContracts",
                column: "PatientGroupId",
                principalTable: "PatientGroups",
                principalColumn: "Id");

            migrationBuilder.AddForeignKey(
                name: "FK_SupplementaryInsuranceContracts_PatientGroups_PatientGroupId",
                table: "SupplementaryInsuranceContracts",
                column: "PatientGroupId",
                principalTable: "PatientGroups",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign keys must be dropped first, because a column cannot be removed while a
            // constraint still references it.
            migrationBuilder.DropForeignKey(
                name: "FK_InsuranceContracts_PatientGroups_PatientGroupId",
                table: "InsuranceContracts");

            migrationBuilder.DropForeignKey(
                name: "FK_SupplementaryInsuranceContracts_PatientGroups_PatientGroupId",
                table: "SupplementaryInsuranceContracts");

            migrationBuilder.DropIndex(
                name: "IX_SupplementaryInsuranceContracts_PatientGroupId",
                table: "SupplementaryInsuranceContracts");

            migrationBuilder.DropIndex(
                name: "IX_InsuranceContracts_PatientGroupId",
                table: "InsuranceContracts");

            // The columns are dropped last, and any group assignments stored in them are lost on
            // rollback.
            migrationBuilder.DropColumn(
                name: "PatientGroupId",
                table: "SupplementaryInsuranceContracts");

            migrationBuilder.DropColumn(
                name: "PatientGroupId",
                table: "InsuranceContracts");
        }
    }
}
