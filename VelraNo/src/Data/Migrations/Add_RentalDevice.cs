/*
 * Entity Framework Core migration; rolling it back through Down removes two tables, first
 * ReceptionRentalDevices and then RentalDevices.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    public partial class Add_RentalDevice : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {

            migrationBuilder.DropTable(
                name: "ReceptionRentalDevices");

            // RentalDevices is dropped last, only after ReceptionRentalDevices has been removed by
            // the step above.
            migrationBuilder.DropTable(
                name: "RentalDevices");
        }


    }
}
