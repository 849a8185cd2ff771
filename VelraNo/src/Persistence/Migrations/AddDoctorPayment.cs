/*
 * Reverts a schema change by dropping nine tables in Down; only Down is defined in this part of
 * the class, and it takes the tables away one call at a time in a fixed order.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    public partial class AddDoctorPayment : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // A table still referenced by a foreign key usually cannot be dropped, so keep any
            // referencing table above the table it points to.
            migrationBuilder.DropTable(
                name: "DoctorDeductions");

            migrationBuilder.DropTable(
                name: "DoctorFeeDeductions");

            migrationBuilder.DropTable(
                name: "DoctorFeePayments");

            migrationBuilder.DropTable(
                name: "DoctorFeeSurplusages");

            migrationBuilder.DropTable(
                name: "DoctorSurplusages");

            // The last four drops run after every table with a Doctor prefix is gone.
            migrationBuilder.DropTable(
                name: "Deductions");

            migrationBuilder.DropTable(
                name: "PaymentTypes");

            migrationBuilder.DropTable(
                name: "DoctorFees");

            migrationBuilder.DropTable(
                name: "Surplusages");
        }
    }
}
