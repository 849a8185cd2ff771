/*
 * Schema migration that removes the RentalPeriod column from the ServiceDevices table when
 * applied, and restores it as a nullable int when rolled back.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(VelraNo.Persistence.DataContext.ApplicationDbContext))]
    [Migration("20240302061756_Remove_RentalPeriod_Column")]
    public partial class Remove_RentalPeriod_Column : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping the column deletes every stored RentalPeriod value, so rolling back cannot
            // recover them.
            migrationBuilder.DropColumn(
                name: "RentalPeriod",
                table: "ServiceDevices");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The column is nullable so existing rows can take null, since their earlier values
            // are gone.
            migrationBuilder.AddColumn<int>(
                name: "RentalPeriod",
                table: "ServiceDevices",
                type: "int",
                nullable: true);
        }
    }
}
