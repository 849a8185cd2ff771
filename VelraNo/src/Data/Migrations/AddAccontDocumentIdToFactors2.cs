/*
 * An Entity Framework Core migration that renames the PurchaseFactorPayment table to
 * PurchaseFactorPayments and brings its primary key, indexes and foreign key names into line with
 * the plural table name. Up drops the two foreign keys and the primary key, renames the table,
 * renames both indexes, then re-creates the key and foreign keys under new names. Down runs the
 * same steps with the names swapped, so applying Up and then Down leaves the schema as it started.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240817074608_AddAccontDocumentIdToFactors2")]
    public partial class AddAccontDocumentIdToFactors2 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Renaming a table leaves constraint names unchanged, so the foreign keys are dropped
            // here and re-created later under names built from the new table name.
            migrationBuilder.DropForeignKey(
                name: "FK_PurchaseFactorPayment_Banks_BankId",
                table: "PurchaseFactorPayment");

            migrationBuilder.DropForeignKey(
                name: "FK_PurchaseFactorPayment_PurchaseFactors_PurchaseFactorId",
                table: "PurchaseFactorPayment");

            // The primary key is dropped only so it can be re-added as PK_PurchaseFactorPayments;
            // it stays on the Id column.
            migrationBuilder.DropPrimaryKey(
                name: "PK_PurchaseFactorPayment",
                table: "PurchaseFactorPayment");

            // From this call on, every operation must use the new table name
            // PurchaseFactorPayments.
            migrationBuilder.RenameTable(
                name: "PurchaseFactorPayment",
                newName: "PurchaseFactorPayments");

            // Indexes are renamed in place instead of dropped, so their definitions are kept.
            migrationBuilder.RenameIndex(
                name: "IX_PurchaseFactorPayment_PurchaseFactorId",
                table: "PurchaseFactorPayments",
                newName: "IX_PurchaseFactorPayments_PurchaseFactorId");

            migrationBuilder.RenameIndex(
                name: "IX_PurchaseFactorPayment_BankId",
                table: "PurchaseFactorPayments",
                newName: "IX_PurchaseFactorPayments_BankId");

            // The key is restored on the same Id column before the foreign keys are re-added.
            migrationBuilder.AddPrimaryKey(
                name: "PK_PurchaseFactorPayments",
                table: "PurchaseFactorPayments",
                column: "Id");

            // No onDelete argument is passed, so the default ReferentialAction.NoAction applies,
            // and the foreign key references Banks.Id.
            migrationBuilder.AddForeignKey(
                name: "FK_PurchaseFactorPayments_Banks_BankId",
                table: "PurchaseFactorPayments",
                column: "BankId",
                principalTable: "Banks",
                principalColumn: "Id");

            migrationBuilder.AddForeignKey(
                name: "FK_PurchaseFactorPayments_PurchaseFactors_PurchaseFactorId",
                table: "PurchaseFactorPayments",
                column: "PurchaseFactorId",
                principalTable: "PurchaseFactors",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down drops the plural-named constraints first because they must go before the table
            // returns to its singular name.
            migrationBuilder.DropForeignKey(
                name: "FK_PurchaseFactorPayments_Banks_BankId",
                table: "PurchaseFactorPayments");

            migrationBuilder.DropForeignKey(
                name: "FK_PurchaseFactorPayments_PurchaseFactors_PurchaseFactorId",
                table: "PurchaseFactorPayments");

            migrationBuilder.DropPrimaryKey(
                name: "PK_PurchaseFactorPayments",
                table: "PurchaseFactorPayments");

            // After this rename, the remaining steps in Down use the singular table name
            // PurchaseFactorPayment.
            migrationBuilder.RenameTable(
                name: "PurchaseFactorPayments",
                newName: "PurchaseFactorPayment");

            // Each index rename must name the table as it is now called, which is the singular
            // name at this point in Down.
            migrationBuilder.RenameIndex(
                name: "IX_PurchaseFactorPayments_PurchaseFactorId",
                table: "PurchaseFactorPayment",
                newName: "IX_PurchaseFactorPayment_PurchaseFactorId");

            migrationBuilder.RenameIndex(
                name: "IX_PurchaseFactorPayments_BankId",
                table: "PurchaseFactorPayment",
                newName: "IX_PurchaseFactorPayment_BankId");

            migrationBuilder.AddPrimaryKey(
                name: "PK_PurchaseFactorPayment",
                table: "PurchaseFactorPayment",
                column: "Id");

            // The foreign keys are re-created with their original singular names and the same
            // columns and principal tables as before.
            migrationBuilder.AddForeignKey(
                name: "FK_PurchaseFactorPayment_Banks_BankId",
                table: "PurchaseFactorPayment",
                column: "BankId",
                principalTable: "Banks",
                principalColumn: "Id");

            migrationBuilder.AddForeignKey(
                name: "FK_PurchaseFactorPayment_PurchaseFactors_PurchaseFactorId",
                table: "PurchaseFactorPayment",
                column: "PurchaseFactorId",
                principalTable: "PurchaseFactors",
                principalColumn: "Id");
        }
    }
}
