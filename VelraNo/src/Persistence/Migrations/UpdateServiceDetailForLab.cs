/*
 * Adds two non-nullable columns to the ServiceDetails table, a bit flag and an integer hour count,
 * and removes them again on rollback. Entity Framework Core's migration runner calls Up to apply
 * the change and Down to reverse it, and Down drops exactly the columns Up creates.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250525184107_UpdateServiceDetailForLab")]
    public partial class UpdateServiceDetailForLab : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The default of false fills this column for rows that already exist, since a
            // non-nullable column needs a value in each row.
            migrationBuilder.AddColumn<bool>(
                name: "HasTrendChart",
                table: "ServiceDetails",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Rows that already exist get 0 hours until they are updated.
            migrationBuilder.AddColumn<int>(
                name: "TurnaroundTimeInHours",
                table: "ServiceDetails",
                type: "int",
                nullable: false,
                defaultValue: 0);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards any values stored in it, so a later Up starts again
            // from the default.
            migrationBuilder.DropColumn(
                name: "HasTrendChart",
                table: "ServiceDetails");

            migrationBuilder.DropColumn(
                name: "TurnaroundTimeInHours",
                table: "ServiceDetails");
        }
    }
}
