/*
 * Schema migration for the ApplicationDbContext database: Up strips seven columns from the
 * AppSetting table and renames its Data column to FrontAppVersion. EF Core runs it once, in the
 * order set by the timestamped migration id.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240316072720_Update_App_Setting")]
    public partial class Update_App_Setting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping a column deletes its stored values in every AppSetting row, so any code
            // still reading these properties must be removed first.
            migrationBuilder.DropColumn(
                name: "ComputerName",
                table: "AppSetting");

            migrationBuilder.DropColumn(
                name: "FirstName",
                table: "AppSetting");

            migrationBuilder.DropColumn(
                name: "HardwareId",
                table: "AppSetting");

            migrationBuilder.DropColumn(
                name: "LastCheck",
                table: "AppSetting");

            migrationBuilder.DropColumn(
                name: "LastName",
                table: "AppSetting");

            migrationBuilder.DropColumn(
                name: "Mobile",
                table: "AppSetting");

            migrationBuilder.DropColumn(
                name: "Serial",
                table: "AppSetting");

            // A rename keeps each row's existing Data value under the new name, whereas a drop
            // followed by an add would lose it.
            migrationBuilder.RenameColumn(
                name: "Data",
                table: "AppSetting",
                newName: "FrontAppVersion");
        }
    }
}
