using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240518055427_update_RentalDevice")]
    public partial class update_RentalDevice : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_SaleFactorPayment_Banks_BankId",
                table: "SaleFactorPayment");

            migrationBuilder.DropForeignKey(
                name: "FK_SaleFactorPayment_SaleFactors_SaleFactorId",
                table: "SaleFactorPayment");

            migrationBuilder.DropPrimaryKey(
                name: "PK_SaleFactorPayment",
                table: "SaleFactorPayment");

            migrationBuilder.RenameTable(
                name: "SaleFactorPayment",
                newName: "SaleFactorPayments");

            migrationBuilder.RenameIndex(
                name: "IX_SaleFactorPayment_SaleFactorId",
                table: "SaleFactorPayments",
                newName: "IX_SaleFactorPayments_SaleFactorId");

            migrationBuilder.RenameIndex(
                name: "IX_SaleFactorPayment_BankId",
                table: "SaleFactorPayments",
                newName: "IX_SaleFactorPayments_BankId");

            migrationBuilder.AddColumn<string>(
                name: "IdentityDocument",
                table: "ReceptionRentalDevices",
                type: "nvarchar(150)",
                maxLength: 150,
                nullable: true);

            migrationBuilder.AddPrimaryKey(
                name: "PK_SaleFactorPayments",
                table: "SaleFactorPayments",
                column: "Id");

            migrationBuilder.AddForeignKey(
                name: "FK_SaleFactorPayments_Banks_BankId",
                table: "SaleFactorPayments",
                column: "BankId",
                principalTable: "Banks",
                principalColumn: "Id");

            migrationBuilder.AddForeignKey(
                name: "FK_SaleFactorPayments_SaleFactors_SaleFactorId",
                table: "SaleFactorPayments",
                column: "SaleFactorId",
                principalTable: "SaleFactors",
                principalColumn: "Id");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_SaleFactorPayments_Banks_BankId",
                table: "SaleFactorPayments");

            migrationBuilder.DropForeignKey(
                name: "FK_SaleFactorPayments_SaleFactors_SaleFactorId",
                table: "SaleFactorPayments");

            migrationBuilder.DropPrimaryKey(
                name: "PK_SaleFactorPayments",
                table: "SaleFactorPayments");

            migrationBuilder.DropColumn(
                name: "IdentityDocument",
                table: "ReceptionRentalDevices");

            migrationBuilder.RenameTable(
                name: "SaleFactorPayments",
                newName: "SaleFactorPayment");

            migrationBuilder.RenameIndex(
                name: "IX_SaleFactorPayments_SaleFactorId",
                table: "SaleFactorPayment",
                newName: "IX_SaleFactorPayment_SaleFactorId");

            migrationBuilder.RenameIndex(
                name: "IX_SaleFactorPayments_BankId",
                table: "SaleFactorPayment",
                newName: "IX_SaleFactorPayment_BankId");

            migrationBuilder.AddPrimaryKey(
                name: "PK_SaleFactorPayment",
                table: "SaleFactorPayment",
                column: "Id");

            migrationBuilder.AddForeignKey(
                name: "FK_SaleFactorPayment_Banks_BankId",
                table: "SaleFactorPayment",
                column: "BankId",
                principalTable: "Banks",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_SaleFactorPayment_SaleFactors_SaleFactorId",
                table: "SaleFactorPayment",
                column: "SaleFactorId",
                principalTable: "SaleFactors",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
