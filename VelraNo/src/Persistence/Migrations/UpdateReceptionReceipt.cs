/*
 * Entity Framework Core migration that adds a non-nullable boolean
 * ReceptionReceipt_ShowAssistantName column to the CenterSettings table in Up, and removes it
 * again in Down.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250608060220_UpdateReceptionReceipt")]
    public partial class UpdateReceptionReceipt : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The default of false fills every existing row, which a NOT NULL column needs when
            // the table already has data.
            migrationBuilder.AddColumn<bool>(
                name: "ReceptionReceipt_ShowAssistantName",
                table: "CenterSettings",
                type: "bit",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any stored values. Reapplying Up afterwards resets
            // every row to false.
            migrationBuilder.DropColumn(
                name: "ReceptionReceipt_ShowAssistantName",
                table: "CenterSettings");
        }
    }
}
