/*
 * Migration that makes SettlementRequests.ReferenceCode a required 16-character column and adds a
 * finance-confirmation flag and an optional reference text to Receptions. Down reverses each
 * change, but it cannot bring back the data that was dropped.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260114071525_AddReceptionFinancialConfirmation")]
    public partial class AddReceptionFinancialConfirmation : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Making the column non-nullable needs a default for rows that hold null. Any existing
            // value longer than 16 characters would make this conversion fail.
            migrationBuilder.AlterColumn<string>(
                name: "ReferenceCode",
                table: "SettlementRequests",
                type: "nvarchar(16)",
                maxLength: 16,
                nullable: false,
                defaultValue: "",
                collation: "Persian_100_CI_AI",
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            // The false default lets existing receptions take the new required column as not yet
            // confirmed.
            migrationBuilder.AddColumn<bool>(
                name: "IsConfirmedByFinance",
                table: "Receptions",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Nullable, so existing rows need no value. It uses the same case- and
            // accent-insensitive collation as ReferenceCode.
            migrationBuilder.AddColumn<string>(
                name: "Reference",
                table: "Receptions",
                type: "nvarchar(4000)",
                maxLength: 4000,
                nullable: true,
                collation: "Persian_100_CI_AI");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Widens the column back to nullable nvarchar(max). Rows that got the default during
            // Up keep it and do not go back to null.
            migrationBuilder.AlterColumn<string>(
                name: "ReferenceCode",
                table: "SettlementRequests",
                type: "nvarchar(max)",
                nullable: true,
                collation: "Persian_100_CI_AI",
                oldClrType: typeof(string),
                oldType: "nvarchar(16)",
                oldMaxLength: 16);

            // Dropping the column discards every recorded confirmation.
            migrationBuilder.DropColumn(
                name: "IsConfirmedByFinance",
                table: "Receptions");

            // Any reference text stored on receptions is lost here.
            migrationBuilder.DropColumn(
                name: "Reference",
                table: "Receptions");
        }
    }
}
