/*
 * An Entity Framework Core migration whose Up makes no schema change, while reverting it through
 * Down drops one table.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    public partial class TaaminRegidtredParas : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back deletes this table together with all rows stored in it.
            migrationBuilder.DropTable(
                name: "TaminDeliveredPrescribtions");
        }
    }
}
