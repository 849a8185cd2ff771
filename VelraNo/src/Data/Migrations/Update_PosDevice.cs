/*
 * Moves POS connection details off banks and ties each POS device to a bank instead. Up removes
 * the balance and POS connection columns from Banks, adds BankId and DeviceType to PosDevices,
 * then indexes BankId and makes it a foreign key to Banks.Id.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240404100515_Update_PosDevice")]
    public partial class Update_PosDevice : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping these columns discards their stored values; nothing here copies them into
            // PosDevices first.
            migrationBuilder.DropColumn(
                name: "Balance",
                table: "Banks");

            migrationBuilder.DropColumn(
                name: "PosIp",
                table: "Banks");

            migrationBuilder.DropColumn(
                name: "PosPassword",
                table: "Banks");

            migrationBuilder.DropColumn(
                name: "PosPort",
                table: "Banks");

            migrationBuilder.DropColumn(
                name: "PosToken",
                table: "Banks");

            migrationBuilder.DropColumn(
                name: "PosUserName",
                table: "Banks");

            // Rows already in PosDevices receive BankId 0, so the foreign key added below can only
            // be created if every such row matches a Banks row with that Id.
            migrationBuilder.AddColumn<int>(
                name: "BankId",
                table: "PosDevices",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // Existing devices get DeviceType 0.
            migrationBuilder.AddColumn<int>(
                name: "DeviceType",
                table: "PosDevices",
                type: "int",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.CreateIndex(
                name: "IX_PosDevices_BankId",
                table: "PosDevices",
                column: "BankId");

            // With cascade delete, removing a bank also deletes every POS device whose BankId
            // points to it.
            migrationBuilder.AddForeignKey(
                name: "FK_PosDevices_Banks_BankId",
                table: "PosDevices",
                column: "BankId",
                principalTable: "Banks",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
