#pragma warning disable CS8618, CS1591, CS3021

using VelraNo.Persistence.DataContext;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

#nullable disable

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20231209111409_AddInsuranceContract")]
    public partial class AddInsuranceContract : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_CenterServiceDetails_InsuranceContracts_InsuranceContractId",
                table: "CenterServiceDetails");

            migrationBuilder.DropForeignKey(
                name: "FK_CenterTariffServices_ServiceDetails_ServiceDetailId",
                table: "CenterTariffServices");


            migrationBuilder.DropTable(
                name: "InsuranceContracts");

            migrationBuilder.DropIndex(
                name: "IX_CenterServiceDetails_InsuranceContractId",
                table: "CenterServiceDetails");

            migrationBuilder.DropColumn(
                name: "DiffPrice",
                table: "CenterServiceDetails");

            migrationBuilder.DropColumn(
                name: "InsuranceContractId",
                table: "CenterServiceDetails");

            migrationBuilder.RenameColumn(
                name: "ServiceDetailId",
                table: "CenterTariffServices",
                newName: "CenterServiceDetailId");

            migrationBuilder.RenameIndex(
                name: "IX_CenterTariffServices_ServiceDetailId",
                table: "CenterTariffServices",
                newName: "IX_CenterTariffServices_CenterServiceDetailId");

            migrationBuilder.AlterColumn<int>(
                name: "ServiceCost",
                table: "CenterServiceDetails",
                type: "int",
                nullable: false,
                oldClrType: typeof(long),
                oldType: "bigint");

            migrationBuilder.AddForeignKey(
                name: "FK_CenterTariffServices_CenterServiceDetails_CenterServiceDetailId",
                table: "CenterTariffServices",
                column: "CenterServiceDetailId",
                principalTable: "CenterServiceDetails",
                principalColumn: "Id");
        }
    }

}
