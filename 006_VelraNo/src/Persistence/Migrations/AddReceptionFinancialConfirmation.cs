using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    public partial class AddReceptionFinancialConfirmation : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable("ReceptionFinancialConfirmationBanks");

            migrationBuilder.DropTable("ReceptionFinancialConfirmationReceptions");

            // Dropped last because SQL Server refuses to drop a table while a foreign key still
            // references it.
            migrationBuilder.DropTable("ReceptionFinancialConfirmations");
        }
    }
}
