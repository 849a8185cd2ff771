/*
 * An EF Core migration tied to ApplicationDbContext. Applying it issues no schema operations, and
 * rolling it back drops three reception financial confirmation tables.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(VelraNo.Persistence.DataContext.ApplicationDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20260114071525_AddReceptionFinancialConfirmation")]
    public partial class AddReceptionFinancialConfirmation : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back drops the two tables whose names extend ReceptionFinancialConfirmation
            // first, before the base table.
            migrationBuilder.DropTable("ReceptionFinancialConfirmationBanks");

            migrationBuilder.DropTable("ReceptionFinancialConfirmationReceptions");

            // This table is dropped last, once both related tables above are gone.
            migrationBuilder.DropTable("ReceptionFinancialConfirmations");
        }
    }
}
