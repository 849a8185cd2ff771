/*
 * Links each treatment period to an insurance contract by adding a required foreign-key column
 * with an index, and Down removes these three pieces in reverse order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240713072842_Update_Treatment_Add_Insurance_Contract")]
    public partial class Update_Treatment_Add_Insurance_Contract : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is non-nullable, so rows already in the table are filled with 0 when it
            // is added.
            migrationBuilder.AddColumn<int>(
                name: "InsuranceContractId",
                table: "TreatmentPeriods",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // Indexes the new column so finding the treatment periods of one contract does not
            // need a full table scan.
            migrationBuilder.CreateIndex(
                name: "IX_TreatmentPeriods_InsuranceContractId",
                table: "TreatmentPeriods",
                column: "InsuranceContractId");

            // With Cascade, deleting an insurance contract also deletes every treatment period
            // that refers to it.
            migrationBuilder.AddForeignKey(
                name: "FK_TreatmentPeriods_InsuranceContracts_InsuranceContractId",
                table: "TreatmentPeriods",
                column: "InsuranceContractId",
                principalTable: "InsuranceContracts",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint and the index are dropped first because both depend on the column
            // removed below.
            migrationBuilder.DropForeignKey(
                name: "FK_TreatmentPeriods_InsuranceContracts_InsuranceContractId",
                table: "TreatmentPeriods");

            migrationBuilder.DropIndex(
                name: "IX_TreatmentPeriods_InsuranceContractId",
                table: "TreatmentPeriods");

            migrationBuilder.DropColumn(
                name: "InsuranceContractId",
                table: "TreatmentPeriods");
        }
    }
}
