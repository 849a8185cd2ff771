/*
 * An Entity Framework Core migration that adds a non-nullable boolean column to the CenterSettings
 * table in Up and removes it in Down.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20241022100652_UpdateCenterSettingReception")]
    public partial class UpdateCenterSettingReception : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The default of false fills every existing row, since a non-nullable column needs a
            // value for each row already in the table.
            migrationBuilder.AddColumn<bool>(
                name: "ReceptionReceipt_ShowDepartmentName",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards its stored values, so running Up again resets every row
            // to false.
            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowDepartmentName",
                table: "CenterSettings");
        }
    }
}
