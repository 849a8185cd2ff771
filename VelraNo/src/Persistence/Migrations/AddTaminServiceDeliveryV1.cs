/*
 * Entity Framework Core migration whose rollback removes the TaminDeliveredPrescribtionsV1 table.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    public partial class AddTaminServiceDeliveryV1 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            

            // Dropping the table also discards every row stored in it, so reverting this migration
            // loses that data.
            migrationBuilder.DropTable(
                name: "TaminDeliveredPrescribtionsV1");

          
        }
    }
}
