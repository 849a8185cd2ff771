/*
 * Reverting this migration removes parameter slots 16 through 30 from three tables of text
 * laboratory data, while applying it makes no schema change because Up has no operations. Down
 * drops one result column per slot from TextLaboratoryValue, a Max and a Min column per slot from
 * TextLaboratoryNormalValue, and one label column per slot from TextLaboratoryLabel, which is 60
 * columns in all. The DbContext attribute binds the migration to ApplicationDbContext, and the
 * Migration attribute's identifier fixes where EF Core places it among the other migrations. EF
 * Core runs Down only when the database is moved back to an earlier migration.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20250528095830_UpdateTextLaboratoryValuesNumber")]
    public partial class UpdateTextLaboratoryValuesNumber : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // This is the first of fifteen result-value drops, one for each slot from 16 to 30.
            // Dropping a column deletes every value stored in it, so any results recorded in these
            // slots are lost on rollback, and nothing in Up brings them back.
            migrationBuilder.DropColumn(
                name: "Parameter16Value",
                table: "TextLaboratoryValue");

            migrationBuilder.DropColumn(
                name: "Parameter17Value",
                table: "TextLaboratoryValue");

            migrationBuilder.DropColumn(
                name: "Parameter18Value",
                table: "TextLaboratoryValue");

            migrationBuilder.DropColumn(
                name: "Parameter19Value",
                table: "TextLaboratoryValue");

            migrationBuilder.DropColumn(
                name: "Parameter20Value",
                table: "TextLaboratoryValue");

            migrationBuilder.DropColumn(
                name: "Parameter21Value",
                table: "TextLaboratoryValue");

            migrationBuilder.DropColumn(
                name: "Parameter22Value",
                table: "TextLaboratoryValue");

            // Slot 23 sits in the middle of the run, and every slot number here has matching drops
            // further down. For example, slot 23 also loses Parameter23Max, Parameter23Min and
            // Parameter23Label.
            migrationBuilder.DropColumn(
                name: "Parameter23Value",
                table: "TextLaboratoryValue");

            migrationBuilder.DropColumn(
                name: "Parameter24Value",
                table: "TextLaboratoryValue");

            migrationBuilder.DropColumn(
                name: "Parameter25Value",
                table: "TextLaboratoryValue");

            migrationBuilder.DropColumn(
                name: "Parameter26Value",
                table: "TextLaboratoryValue");

            migrationBuilder.DropColumn(
                name: "Parameter27Value",
                table: "TextLaboratoryValue");

            migrationBuilder.DropColumn(
                name: "Parameter28Value",
                table: "TextLaboratoryValue");

            migrationBuilder.DropColumn(
                name: "Parameter29Value",
                table: "TextLaboratoryValue");

            // This is the last result-value drop, and the operations below move on to the
            // normal-range table.
            migrationBuilder.DropColumn(
                name: "Parameter30Value",
                table: "TextLaboratoryValue");

            // Normal-range drops come in pairs for each slot, with Max before Min, so this block
            // holds 30 operations for the 15 slots. Slot 16 uses this drop and the next one, and
            // slot 30 uses the last two of the block.
            migrationBuilder.DropColumn(
                name: "Parameter16Max",
                table: "TextLaboratoryNormalValue");

            migrationBuilder.DropColumn(
                name: "Parameter16Min",
                table: "TextLaboratoryNormalValue");

            migrationBuilder.DropColumn(
                name: "Parameter17Max",
                table: "TextLaboratoryNormalValue");

            migrationBuilder.DropColumn(
                name: "Parameter17Min",
                table: "TextLaboratoryNormalValue");

            migrationBuilder.DropColumn(
                name: "Parameter18Max",
                table: "TextLaboratoryNormalValue");

            migrationBuilder.DropColumn(
                name: "Parameter18Min",
                table: "TextLaboratoryNormalValue");

            migrationBuilder.DropColumn(
                name: "Parameter19Max",
                table: "TextLaboratoryNormalValue");

            migrationBuilder.DropColumn(
                name: "Parameter19Min",
                table: "TextLaboratoryNormalValue");

            migrationBuilder.DropColumn(
                name: "Parameter20Max",
                table: "TextLaboratoryNormalValue");

            migrationBuilder.DropColumn(
                name: "Parameter20Min",
                table: "TextLaboratoryNormalValue");

            migrationBuilder.DropColumn(
                name: "Parameter21Max",
                table: "TextLaboratoryNormalValue");

            migrationBuilder.DropColumn(
                name: "Parameter21Min",
                table: "TextLaboratoryNormalValue");

            migrationBuilder.DropColumn(
                name: "Parameter22Max",
                table: "TextLaboratoryNormalValue");

            migrationBuilder.DropColumn(
                name: "Parameter22Min",
                table: "TextLaboratoryNormalValue");

            // Slot 23 appears again, now for its range bounds. A slot's Min and Max columns are
            // removed together, so after rollback no part of that slot's normal range remains in
            // TextLaboratoryNormalValue.
            migrationBuilder.DropColumn(
                name: "Parameter23Max",
                table: "TextLaboratoryNormalValue");

            migrationBuilder.DropColumn(
                name: "Parameter23Min",
                table: "TextLaboratoryNormalValue");

            migrationBuilder.DropColumn(
                name: "Parameter24Max",
                table: "TextLaboratoryNormalValue");

            migrationBuilder.DropColumn(
                name: "Parameter24Min",
                table: "TextLaboratoryNormalValue");

            migrationBuilder.DropColumn(
                name: "Parameter25Max",
                table: "TextLaboratoryNormalValue");

            migrationBuilder.DropColumn(
                name: "Parameter25Min",
                table: "TextLaboratoryNormalValue");

            migrationBuilder.DropColumn(
                name: "Parameter26Max",
                table: "TextLaboratoryNormalValue");

            migrationBuilder.DropColumn(
                name: "Parameter26Min",
                table: "TextLaboratoryNormalValue");

            migrationBuilder.DropColumn(
                name: "Parameter27Max",
                table: "TextLaboratoryNormalValue");

            migrationBuilder.DropColumn(
                name: "Parameter27Min",
                table: "TextLaboratoryNormalValue");

            migrationBuilder.DropColumn(
                name: "Parameter28Max",
                table: "TextLaboratoryNormalValue");

            migrationBuilder.DropColumn(
                name: "Parameter28Min",
                table: "TextLaboratoryNormalValue");

            migrationBuilder.DropColumn(
                name: "Parameter29Max",
                table: "TextLaboratoryNormalValue");

            migrationBuilder.DropColumn(
                name: "Parameter29Min",
                table: "TextLaboratoryNormalValue");

            migrationBuilder.DropColumn(
                name: "Parameter30Max",
                table: "TextLaboratoryNormalValue");

            // This final normal-range drop removes the Min column of slot 30. As with the result
            // columns, any stored range bounds are deleted along with the column.
            migrationBuilder.DropColumn(
                name: "Parameter30Min",
                table: "TextLaboratoryNormalValue");

            // The label drops run over the same 15 slots. As a worked trace, slot 16 loses
            // Parameter16Value, then Parameter16Max and Parameter16Min, and finally this
            // Parameter16Label, each from its own table.
            migrationBuilder.DropColumn(
                name: "Parameter16Label",
                table: "TextLaboratoryLabel");

            migrationBuilder.DropColumn(
                name: "Parameter17Label",
                table: "TextLaboratoryLabel");

            migrationBuilder.DropColumn(
                name: "Parameter18Label",
                table: "TextLaboratoryLabel");

            migrationBuilder.DropColumn(
                name: "Parameter19Label",
                table: "TextLaboratoryLabel");

            migrationBuilder.DropColumn(
                name: "Parameter20Label",
                table: "TextLaboratoryLabel");

            migrationBuilder.DropColumn(
                name: "Parameter21Label",
                table: "TextLaboratoryLabel");

            migrationBuilder.DropColumn(
                name: "Parameter22Label",
                table: "TextLaboratoryLabel");

            // Column and table names here must match the database exactly as they were created,
            // because DropColumn identifies them by string rather than through the entity model.
            migrationBuilder.DropColumn(
                name: "Parameter23Label",
                table: "TextLaboratoryLabel");

            migrationBuilder.DropColumn(
                name: "Parameter24Label",
                table: "TextLaboratoryLabel");

            migrationBuilder.DropColumn(
                name: "Parameter25Label",
                table: "TextLaboratoryLabel");

            migrationBuilder.DropColumn(
                name: "Parameter26Label",
                table: "TextLaboratoryLabel");

            migrationBuilder.DropColumn(
                name: "Parameter27Label",
                table: "TextLaboratoryLabel");

            migrationBuilder.DropColumn(
                name: "Parameter28Label",
                table: "TextLaboratoryLabel");

            migrationBuilder.DropColumn(
                name: "Parameter29Label",
                table: "TextLaboratoryLabel");

            // This is the last operation of the rollback. Once it finishes, EF Core records the
            // database as being at the previous migration.
            migrationBuilder.DropColumn(
                name: "Parameter30Label",
                table: "TextLaboratoryLabel");
        }
    }
}
