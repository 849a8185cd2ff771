/*
 * Changes the database schema for general health information by adding eight columns across three
 * tables in Up and dropping those same columns in Down. EF Core finds this migration through its
 * DbContext and Migration attributes and runs Up or Down depending on which way the database is
 * updated. Existing rows receive 0 or false in the new non-nullable columns and NULL in the
 * nullable ones, so no separate backfill step is needed.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250511074536_UpdateGeneralHealthInformationAttributes")]
    public partial class UpdateGeneralHealthInformationAttributes : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Stored as nvarchar(max), so the database sets no length limit on the text; because
            // it is nullable, rows already in the table hold NULL.
            migrationBuilder.AddColumn<string>(
                name: "MultipleSelectedOptionIds",
                table: "GeneralHealthInformation",
                type: "nvarchar(max)",
                nullable: true);

            // Non-nullable, so the default of 0 is what fills every row already in the table at
            // the moment the column is added.
            migrationBuilder.AddColumn<int>(
                name: "DisplayMode",
                table: "GeneralHealthInfoCategories",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // Nullable with no default, so existing attribute rows get NULL, unlike the bit
            // columns added below, which need a default of false.
            migrationBuilder.AddColumn<int>(
                name: "DecimalScale",
                table: "GeneralHealthInfoAttributes",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "DuplicateValueNotAllowed",
                table: "GeneralHealthInfoAttributes",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<int>(
                name: "IntegerScale",
                table: "GeneralHealthInfoAttributes",
                type: "int",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "IsRTL",
                table: "GeneralHealthInfoAttributes",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "IsRequired",
                table: "GeneralHealthInfoAttributes",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Like DecimalScale and IntegerScale, this column stays NULL for existing rows until a
            // value is written.
            migrationBuilder.AddColumn<int>(
                name: "MaxLength",
                table: "GeneralHealthInfoAttributes",
                type: "int",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Each drop undoes one AddColumn from Up; any stored values are lost, and running Up
            // again refills only defaults or NULL.
            migrationBuilder.DropColumn(
                name: "MultipleSelectedOptionIds",
                table: "GeneralHealthInformation");

            migrationBuilder.DropColumn(
                name: "DisplayMode",
                table: "GeneralHealthInfoCategories");

            migrationBuilder.DropColumn(
                name: "DecimalScale",
                table: "GeneralHealthInfoAttributes");

            migrationBuilder.DropColumn(
                name: "DuplicateValueNotAllowed",
                table: "GeneralHealthInfoAttributes");

            migrationBuilder.DropColumn(
                name: "IntegerScale",
                table: "GeneralHealthInfoAttributes");

            migrationBuilder.DropColumn(
                name: "IsRTL",
                table: "GeneralHealthInfoAttributes");

            migrationBuilder.DropColumn(
                name: "IsRequired",
                table: "GeneralHealthInfoAttributes");

            migrationBuilder.DropColumn(
                name: "MaxLength",
                table: "GeneralHealthInfoAttributes");
        }
    }
}
