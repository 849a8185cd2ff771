/*
 * EF Core migration that links receptions to insurance contracts. Up adds a nullable
 * InsuranceContractId column to Receptions, indexes it, and adds a foreign key to
 * InsuranceContracts.Id. Down undoes these steps in reverse order.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240122115547_AddInsuranceConytractToReception")]
    public partial class AddInsuranceConytractToReception : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing reception rows need no value and keep null; a reception may
            // have no contract.
            migrationBuilder.AddColumn<int>(
                name: "InsuranceContractId",
                table: "Receptions",
                type: "int",
                nullable: true);

            migrationBuilder.CreateIndex(
                name: "IX_Receptions_InsuranceContractId",
                table: "Receptions",
                column: "InsuranceContractId");

            // NoAction means the database refuses to delete a contract that a reception still
            // references, rather than cascading or clearing the link.
            migrationBuilder.AddForeignKey(
                name: "FK_Receptions_InsuranceContracts_InsuranceContractId",
                table: "Receptions",
                column: "InsuranceContractId",
                principalTable: "InsuranceContracts",
                principalColumn: "Id",
                onDelete: ReferentialAction.NoAction);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The key and index are removed before the column because they depend on it.
            migrationBuilder.DropForeignKey(
                name: "FK_Receptions_InsuranceContracts_InsuranceContractId",
                table: "Receptions");

            migrationBuilder.DropIndex(
                name: "IX_Receptions_InsuranceContractId",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "InsuranceContractId",
                table: "Receptions");
        }
    }
}
