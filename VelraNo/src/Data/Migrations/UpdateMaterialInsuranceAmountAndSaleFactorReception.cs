/*
 * Reverting this schema migration for ApplicationDbContext removes insurance-share and cost
 * columns from used materials, done services, receptions, sale factors and material insurance
 * amounts. It also removes the foreign keys and indexes that tie sale factors and material
 * insurance amounts to the insurance tables. Down then renames two columns back and widens the
 * material insurance comment column to unlimited length. Each step is a MigrationBuilder operation
 * run in the order written, so constraints are removed before the columns they depend on.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240904165329_UpdateMaterialInsuranceAmountAndSaleFactorReception")]
    public partial class UpdateMaterialInsuranceAmountAndSaleFactorReception : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Foreign keys are dropped first because SQL Server refuses to drop a column that a
            // foreign key constraint still uses. The later DropColumn calls on InsuranceId and
            // both SupplementInsuranceId columns depend on these three removals.
            migrationBuilder.DropForeignKey(
                name: "FK_MaterialInsuranceAmount_SupplementaryInsurances_SupplementInsuranceId",
                table: "MaterialInsuranceAmount");

            migrationBuilder.DropForeignKey(
                name: "FK_SaleFactors_Insurances_InsuranceId",
                table: "SaleFactors");

            migrationBuilder.DropForeignKey(
                name: "FK_SaleFactors_SupplementaryInsurances_SupplementInsuranceId",
                table: "SaleFactors");

            // Indexes on those same columns also have to be removed before the columns, since SQL
            // Server blocks dropping a column that an index still covers.
            migrationBuilder.DropIndex(
                name: "IX_SaleFactors_InsuranceId",
                table: "SaleFactors");

            migrationBuilder.DropIndex(
                name: "IX_SaleFactors_SupplementInsuranceId",
                table: "SaleFactors");

            migrationBuilder.DropIndex(
                name: "IX_MaterialInsuranceAmount_SupplementInsuranceId",
                table: "MaterialInsuranceAmount");

            // Dropping a column discards its stored values, and nothing here copies them elsewhere
            // first.
            migrationBuilder.DropColumn(
                name: "InsuranceShareAmount",
                table: "UsedMaterials");

            migrationBuilder.DropColumn(
                name: "PatientShareAmount",
                table: "UsedMaterials");

            migrationBuilder.DropColumn(
                name: "SupplementInsuranceShareAmount",
                table: "UsedMaterials");

            migrationBuilder.DropColumn(
                name: "UnitCost",
                table: "UsedMaterials");

            // These are the two columns the earlier sale factor foreign keys and indexes were
            // built on, so they can only be dropped at this point.
            migrationBuilder.DropColumn(
                name: "InsuranceId",
                table: "SaleFactors");

            migrationBuilder.DropColumn(
                name: "SupplementInsuranceId",
                table: "SaleFactors");

            migrationBuilder.DropColumn(
                name: "UsedMaterialInsuranceShareAmount",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "UsedMaterialPatientShareAmount",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "UsedMaterialSupplementInsuranceShareAmount",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "InsuranceFixedAmount",
                table: "MaterialInsuranceAmount");

            migrationBuilder.DropColumn(
                name: "SupplementInsuranceFixedAmount",
                table: "MaterialInsuranceAmount");

            // This column is dropped only after its foreign key and index were removed at the top
            // of the method.
            migrationBuilder.DropColumn(
                name: "SupplementInsuranceId",
                table: "MaterialInsuranceAmount");

            migrationBuilder.DropColumn(
                name: "SupplementInsurancePaymentCeiling",
                table: "MaterialInsuranceAmount");

            migrationBuilder.DropColumn(
                name: "SupplementInsurancePaymentMethod",
                table: "MaterialInsuranceAmount");

            migrationBuilder.DropColumn(
                name: "UnitCost",
                table: "DoneServices");

            // Unlike the drops above, a rename keeps the column's existing data.
            migrationBuilder.RenameColumn(
                name: "UnitPrice",
                table: "SaleFactorDetails",
                newName: "Price");

            // The stored percentage values carry over unchanged under the name PatientPercent.
            migrationBuilder.RenameColumn(
                name: "SupplementInsurancePercent",
                table: "MaterialInsuranceAmount",
                newName: "PatientPercent");

            // This widens Comment from nvarchar(500) to nvarchar(max) and leaves it nullable.
            // Every existing value already fits the larger type, so this step cannot truncate
            // data.
            migrationBuilder.AlterColumn<string>(
                name: "Comment",
                table: "MaterialInsuranceAmount",
                type: "nvarchar(max)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "nvarchar(500)",
                oldMaxLength: 500,
                oldNullable: true);
        }
    }
}
