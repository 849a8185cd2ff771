/*
 * An Entity Framework Core migration adds a required boolean column to the CenterSettings table in
 * Up and removes it in Down, so the two steps undo each other.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250623080855_UpdateCenterSettingAddShowInsuranceContract")]
    public partial class UpdateCenterSettingAddShowInsuranceContract : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Because the column is non-nullable, the default of false fills every existing row
            // when the column is added.
            migrationBuilder.AddColumn<bool>(
                name: "ReceptionReceipt_ShowInsuranceContract",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards its stored values, and running Up again resets every
            // row to false.
            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowInsuranceContract",
                table: "CenterSettings");
        }
    }
}
