/*
 * An Entity Framework Core schema migration for ApplicationDbContext. Up adds eleven non-nullable
 * boolean columns to the CenterSettings table, and Down drops the same eleven columns. The
 * Migration attribute's identifier sets where this step falls in the migration sequence. Up runs
 * after earlier migrations, and Down runs when the database is rolled back past this point. The
 * two methods share no state; they only have to mirror each other column for column.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250515104740_UpdateCenterSetting2")]
    public partial class UpdateCenterSetting2 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is declared with nullable false, so rows already in CenterSettings need a
            // value when it is added. The defaultValue of false fills each of those rows, so after
            // Up every existing row has this flag and the ten others set to false until something
            // changes them.
            migrationBuilder.AddColumn<bool>(
                name: "ReceptionReceipt_ShowInsuranceAmountColumn",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Each bool column names its store type "bit" explicitly, so the generated SQL uses
            // that type instead of relying on the provider's default mapping.
            migrationBuilder.AddColumn<bool>(
                name: "ReceptionReceipt_ShowReceptionCode",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ReceptionReceipt_ShowRoomName",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ReceptionReceipt_ShowServiceCostColumn",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ReceptionReceipt_ShowServiceList",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ReceptionReceipt_ShowTotalInsuranceAmount",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ReceptionReceipt_ShowTotalServicesCost",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ReceptionReceipt_ShowTotalUsedMaterialsPrice",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ReceptionReceipt_ShowTrackingCode",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "ReceptionReceipt_ShowUsedMaterialList",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // A column added in Up needs a matching DropColumn in Down with the same name and
            // table, or a rollback leaves it on the table.
            migrationBuilder.AddColumn<bool>(
                name: "ReceptionReceipt_ShowUsedMaterialPriceColumn",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping a column discards the values stored in it, so rolling back loses each
            // center's choices for these eleven flags. Reapplying Up brings the columns back with
            // false in every row, not the earlier values.
            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowInsuranceAmountColumn",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowReceptionCode",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowRoomName",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowServiceCostColumn",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowServiceList",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowTotalInsuranceAmount",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowTotalServicesCost",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowTotalUsedMaterialsPrice",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowTrackingCode",
                table: "CenterSettings");

            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowUsedMaterialList",
                table: "CenterSettings");

            // After this last drop, none of the eleven columns added by Up remain on
            // CenterSettings. The table's other columns are untouched by either method.
            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowUsedMaterialPriceColumn",
                table: "CenterSettings");
        }
    }
}
