/*
 * Changes the CenterSettings table schema as an EF Core migration. Up renames one existing boolean
 * column and adds four non-nullable bit columns. Down drops those four columns and renames the
 * column back, so running Up and then Down restores the earlier set of columns. The migration
 * runner calls Up or Down, and neither method reads or transforms row data.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241212083149_UpdateCenterSettingAccounting")]
    public partial class UpdateCenterSettingAccounting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A rename keeps the stored values, so each row's existing flag carries over under the
            // new name instead of being reset to false.
            migrationBuilder.RenameColumn(
                name: "Accounting_UseConsolidatedAccountDocument",
                table: "CenterSettings",
                newName: "Accounting_AutoAddWareHouseTransferAccountDocument");

            // Because the column is non-nullable with a default of false, every existing row gets
            // false when it is added; the same applies to the three columns below.
            migrationBuilder.AddColumn<bool>(
                name: "Accounting_AutoAddPurchaseFactorAccountDocument",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "Accounting_AutoAddReceptionAccountDocument",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "Accounting_AutoAddSaleFactorAccountDocument",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "Accounting_AutoAddWareHouseReleaseAccountDocument",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping discards the values these four columns hold, and running Up again brings
            // them back as false.
            migrationBuilder.DropColumn(
                name: "Accounting_AutoAddPurchaseFactorAccountDocument",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "Accounting_AutoAddReceptionAccountDocument",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "Accounting_AutoAddSaleFactorAccountDocument",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "Accounting_AutoAddWareHouseReleaseAccountDocument",
                table: "CenterSettings");

            // Renaming back keeps the column's current values, including any written while Up was
            // applied.
            migrationBuilder.RenameColumn(
                name: "Accounting_AutoAddWareHouseTransferAccountDocument",
                table: "CenterSettings",
                newName: "Accounting_UseConsolidatedAccountDocument");
        }
    }
}
