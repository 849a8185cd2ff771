using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#pragma warning disable IDE0300
#pragma warning disable IDE1006

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240103085202_AddContractType")]
    public partial class AddContractType : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropForeignKey(
                name: "FK_CenterServiceDetails_InsuranceFunds_InsuranceFundsId",
                table: "CenterServiceDetails");

            migrationBuilder.DropForeignKey(
                name: "FK_InsuranceContracts_InsuranceFunds_InsuranceFundId",
                table: "InsuranceContracts");

            migrationBuilder.DropForeignKey(
                name: "FK_InsuranceContracts_Insurances_InsuranceId",
                table: "InsuranceContracts");

            migrationBuilder.AlterColumn<int>(
                name: "InsuranceId",
                table: "InsuranceContracts",
                type: "int",
                nullable: false,
                oldClrType: typeof(int),
                oldType: "int",
                oldNullable: true);

            migrationBuilder.AlterColumn<int>(
                name: "InsuranceFundId",
                table: "InsuranceContracts",
                type: "int",
                nullable: false,
                oldClrType: typeof(int),
                oldType: "int",
                oldNullable: true);

            migrationBuilder.AddColumn<int>(
                name: "ContractType",
                table: "InsuranceContracts",
                type: "int",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AlterColumn<int>(
                name: "InsuranceFundsId",
                table: "CenterServiceDetails",
                type: "int",
                nullable: false,
                oldClrType: typeof(int),
                oldType: "int",
                oldNullable: true);

            migrationBuilder.AddColumn<long>(
                name: "FeedBackAmount",
                table: "CenterServiceDetails",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.AddForeignKey(
                name: "FK_CenterServiceDetails_InsuranceFunds_InsuranceFundsId",
                table: "CenterServiceDetails",
                column: "InsuranceFundsId",
                principalTable: "InsuranceFunds",
                principalColumn: "Id");

            migrationBuilder.AddForeignKey(
                name: "FK_InsuranceContracts_InsuranceFunds_InsuranceFundId",
                table: "InsuranceContracts",
                column: "InsuranceFundId",
                principalTable: "InsuranceFunds",
                principalColumn: "Id");

            migrationBuilder.AddForeignKey(
                name: "FK_InsuranceContracts_Insurances_InsuranceId",
                table: "InsuranceContracts",
                column: "InsuranceId",
                principalTable: "Insurances",
                principalColumn: "Id");
        }
    }
}
