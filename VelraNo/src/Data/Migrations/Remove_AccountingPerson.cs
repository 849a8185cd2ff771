/*
 * Removes the AccountingPersons table and every foreign key and index that linked
 * AccountingObjects, PurchaseFactors and SaleFactors to it. It then retypes the ToothNumber
 * columns of DoneServices and DentalStatus from "char" to "char(1)". The foreign keys are dropped
 * before the table so that no constraint still points at it.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations {
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240810164801_Remove_AccountingPerson")]
    public partial class Remove_AccountingPerson : Migration {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder) {
            // Each constraint dropped here references AccountingPersons, and the table cannot be
            // dropped while any of them remains.
            migrationBuilder.DropForeignKey(
                name: "FK_AccountingObjects_AccountingPersons_AccountingPersonId",
                table: "AccountingObjects");

            migrationBuilder.DropForeignKey(
                name: "FK_PurchaseFactors_AccountingPersons_AccountingPersonId",
                table: "PurchaseFactors");

            migrationBuilder.DropForeignKey(
                name: "FK_SaleFactors_AccountingPersons_AccountingPersonId",
                table: "SaleFactors");

            migrationBuilder.DropTable(
                name: "AccountingPersons");

            // These indexes live on the referencing tables' AccountingPersonId columns, so
            // dropping AccountingPersons leaves them in place and they need their own drops.
            migrationBuilder.DropIndex(
                name: "IX_SaleFactors_AccountingPersonId",
                table: "SaleFactors");

            migrationBuilder.DropIndex(
                name: "IX_PurchaseFactors_AccountingPersonId",
                table: "PurchaseFactors");

            migrationBuilder.DropIndex(
                name: "IX_AccountingObjects_AccountingPersonId",
                table: "AccountingObjects");

            // Only the store type gains an explicit length; the column stays nullable, as
            // oldNullable records.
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
        }
    }
}
