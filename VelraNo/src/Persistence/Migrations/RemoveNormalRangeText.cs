/*
 * Removes the NormalRangeText column from the ServiceDetails table when applied, and re-creates it
 * as a nullable nvarchar(1000) when rolled back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251125110230_RemoveNormalRangeText")]
    public partial class RemoveNormalRangeText : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping the column deletes every value stored in it, so applying this migration
            // loses that text for good.
            migrationBuilder.DropColumn(
                name: "NormalRangeText",
                table: "ServiceDetails");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The column comes back nullable, so existing rows get null instead of their old text,
            // which Up already dropped.
            migrationBuilder.AddColumn<string>(
                name: "NormalRangeText",
                table: "ServiceDetails",
                type: "nvarchar(1000)",
                maxLength: 1000,
                nullable: true);
        }
    }
}
