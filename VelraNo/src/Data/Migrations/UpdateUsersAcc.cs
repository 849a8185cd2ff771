/*
 * Applies no schema change going forward; rolling back drops the two supplementary insurance
 * contract tables and gives Users a nullable AccountingObjectId column, indexed and linked by
 * foreign key to AccountingObjects.Id.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    public partial class UpdateUsersAcc : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "SupplementaryInsuranceContractService");

            migrationBuilder.DropTable(
                name: "SupplementaryInsuranceContract");

            // Nullable, so existing Users rows can take the column without a value.
            migrationBuilder.AddColumn<int>(
                name: "AccountingObjectId",
                table: "Users",
                type: "int",
                nullable: true);

            // The column must exist before the index and the foreign key can reference it.
            migrationBuilder.CreateIndex(
                name: "IX_Users_AccountingObjectId",
                table: "Users",
                column: "AccountingObjectId");

            migrationBuilder.AddForeignKey(
                name: "FK_Users_AccountingObjects_AccountingObjectId",
                table: "Users",
                column: "AccountingObjectId",
                principalTable: "AccountingObjects",
                principalColumn: "Id");
        }
    }
}
