/*
 * Extends the Receptions table with two columns: a nullable MoneyBackBankId that references
 * Banks.Id through an index and foreign key, and a required bigint MoneyBackToPatient. Down
 * removes these in reverse order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241013115405_AddMoneyBackToReception")]
    /// <inheritdoc />
    public partial class AddMoneyBackToReception : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rows need no bank and simply hold NULL after the upgrade.
            migrationBuilder.AddColumn<int>(
                name: "MoneyBackBankId",
                table: "Receptions",
                type: "int",
                nullable: true);

            // Non-nullable, so defaultValue 0 fills every existing row; a NOT NULL column without
            // a default cannot be added to a table that already has rows.
            migrationBuilder.AddColumn<long>(
                name: "MoneyBackToPatient",
                table: "Receptions",
                type: "bigint",
                nullable: false,
                defaultValue: 0L);

            migrationBuilder.CreateIndex(
                name: "IX_Receptions_MoneyBackBankId",
                table: "Receptions",
                column: "MoneyBackBankId");

            // No onDelete argument is passed, so the builder's default referential action applies
            // when a referenced bank row is deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_Receptions_Banks_MoneyBackBankId",
                table: "Receptions",
                column: "MoneyBackBankId",
                principalTable: "Banks",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The constraint goes first because the column cannot be dropped while a foreign key
            // still references it.
            migrationBuilder.DropForeignKey(
                name: "FK_Receptions_Banks_MoneyBackBankId",
                table: "Receptions");

            migrationBuilder.DropIndex(
                name: "IX_Receptions_MoneyBackBankId",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "MoneyBackBankId",
                table: "Receptions");

            migrationBuilder.DropColumn(
                name: "MoneyBackToPatient",
                table: "Receptions");
        }
    }
}
