using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;


namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251112113440_AddSec_As_Ded_Sur")]
    public partial class AddSec_As_Ded_Sur : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "AssistantDeductions");

            migrationBuilder.DropTable(
                name: "AssistantSurplusages");

            migrationBuilder.DropTable(
                name: "SecretaryDeductions");

            migrationBuilder.DropTable(
                name: "SecretarySurplusages");
        }
    }
}
