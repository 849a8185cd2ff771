/*
 * Renames two tables, treatmentPeriodTempTimes to TreatmentPeriodTempTimes and
 * TreatmentTempServiceBodyOrgan to TreatmentTempServiceBodyOrgans, together with the primary keys,
 * indexes and foreign keys whose names contain the old table names. Up runs in a fixed order: it
 * drops the four foreign keys on these tables, drops both primary keys, renames the tables and
 * then three indexes, and finally re-adds the keys under the new names. Down runs the same
 * sequence with every old and new name swapped, so applying Up and then Down gives back the
 * original names. Columns and cascade-delete settings stay the same throughout.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20231101053917_Update_Treatment_Table_Name")]
    public partial class Update_Treatment_Table_Name : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // This foreign key references the primary key of treatmentPeriodTempTimes, so it has
            // to be dropped before that primary key can be dropped below.
            migrationBuilder.DropForeignKey(
                name: "FK_TreatmentPeriodTempServices_treatmentPeriodTempTimes_TreatmentPeriodTempTimeId",
                table: "TreatmentPeriodTempServices");

            // Dropped so it can be re-created under a name with the new table casing. The link to
            // TreatmentPeriods is restored with the same column and cascade rule.
            migrationBuilder.DropForeignKey(
                name: "FK_treatmentPeriodTempTimes_TreatmentPeriods_TreatmentPeriodId",
                table: "treatmentPeriodTempTimes");

            // Both foreign keys on TreatmentTempServiceBodyOrgan are dropped because each name
            // begins with the old table name.
            migrationBuilder.DropForeignKey(
                name: "FK_TreatmentTempServiceBodyOrgan_BodyOrgans_BodyOrganId",
                table: "TreatmentTempServiceBodyOrgan");

            migrationBuilder.DropForeignKey(
                name: "FK_TreatmentTempServiceBodyOrgan_TreatmentPeriodTempServices_TreatmentPeriodTempServiceId",
                table: "TreatmentTempServiceBodyOrgan");

            // The primary keys are dropped here and re-added later with new names, not renamed in
            // place. This can only happen after the foreign keys above are gone.
            migrationBuilder.DropPrimaryKey(
                name: "PK_treatmentPeriodTempTimes",
                table: "treatmentPeriodTempTimes");

            // Must also come after the two TreatmentTempServiceBodyOrgan foreign keys are dropped,
            // since both tables' keys are rebuilt under the new naming.
            migrationBuilder.DropPrimaryKey(
                name: "PK_TreatmentTempServiceBodyOrgan",
                table: "TreatmentTempServiceBodyOrgan");

            // Only the case of the first letter changes in this rename.
            migrationBuilder.RenameTable(
                name: "treatmentPeriodTempTimes",
                newName: "TreatmentPeriodTempTimes");

            // This rename adds the plural s to the table name.
            migrationBuilder.RenameTable(
                name: "TreatmentTempServiceBodyOrgan",
                newName: "TreatmentTempServiceBodyOrgans");

            // The table argument already uses the new name because the tables were renamed above.
            // Only the index name still carries the old table name at this point.
            migrationBuilder.RenameIndex(
                name: "IX_treatmentPeriodTempTimes_TreatmentPeriodId",
                table: "TreatmentPeriodTempTimes",
                newName: "IX_TreatmentPeriodTempTimes_TreatmentPeriodId");

            // The table's two indexes, on TreatmentPeriodTempServiceId and BodyOrganId, are
            // renamed one by one to match the plural table name.
            migrationBuilder.RenameIndex(
                name: "IX_TreatmentTempServiceBodyOrgan_TreatmentPeriodTempServiceId",
                table: "TreatmentTempServiceBodyOrgans",
                newName: "IX_TreatmentTempServiceBodyOrgans_TreatmentPeriodTempServiceId");

            migrationBuilder.RenameIndex(
                name: "IX_TreatmentTempServiceBodyOrgan_BodyOrganId",
                table: "TreatmentTempServiceBodyOrgans",
                newName: "IX_TreatmentTempServiceBodyOrgans_BodyOrganId");

            // Re-created on the same single Id column. The primary key has to exist again before
            // the foreign keys below can reference it.
            migrationBuilder.AddPrimaryKey(
                name: "PK_TreatmentPeriodTempTimes",
                table: "TreatmentPeriodTempTimes",
                column: "Id");

            migrationBuilder.AddPrimaryKey(
                name: "PK_TreatmentTempServiceBodyOrgans",
                table: "TreatmentTempServiceBodyOrgans",
                column: "Id");

            // Now points at the renamed principal table. Deleting a TreatmentPeriodTempTimes row
            // also deletes its TreatmentPeriodTempServices rows.
            migrationBuilder.AddForeignKey(
                name: "FK_TreatmentPeriodTempServices_TreatmentPeriodTempTimes_TreatmentPeriodTempTimeId",
                table: "TreatmentPeriodTempServices",
                column: "TreatmentPeriodTempTimeId",
                principalTable: "TreatmentPeriodTempTimes",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // Deleting a TreatmentPeriods row cascades to its TreatmentPeriodTempTimes rows.
            // Through the key above, it then cascades on to their services.
            migrationBuilder.AddForeignKey(
                name: "FK_TreatmentPeriodTempTimes_TreatmentPeriods_TreatmentPeriodId",
                table: "TreatmentPeriodTempTimes",
                column: "TreatmentPeriodId",
                principalTable: "TreatmentPeriods",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // Deleting a BodyOrgans row removes every link row in TreatmentTempServiceBodyOrgans
            // that refers to it.
            migrationBuilder.AddForeignKey(
                name: "FK_TreatmentTempServiceBodyOrgans_BodyOrgans_BodyOrganId",
                table: "TreatmentTempServiceBodyOrgans",
                column: "BodyOrganId",
                principalTable: "BodyOrgans",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // Deleting a temp service removes its body-organ link rows. With the keys above, this
            // finishes a cascade chain from TreatmentPeriods down to the link table.
            migrationBuilder.AddForeignKey(
                name: "FK_TreatmentTempServiceBodyOrgans_TreatmentPeriodTempServices_TreatmentPeriodTempServiceId",
                table: "TreatmentTempServiceBodyOrgans",
                column: "TreatmentPeriodTempServiceId",
                principalTable: "TreatmentPeriodTempServices",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down mirrors Up. Constraints named after the new tables are dropped first so the
            // keys and tables can be renamed back.
            migrationBuilder.DropForeignKey(
                name: "FK_TreatmentPeriodTempServices_TreatmentPeriodTempTimes_TreatmentPeriodTempTimeId",
                table: "TreatmentPeriodTempServices");

            migrationBuilder.DropForeignKey(
                name: "FK_TreatmentPeriodTempTimes_TreatmentPeriods_TreatmentPeriodId",
                table: "TreatmentPeriodTempTimes");

            migrationBuilder.DropForeignKey(
                name: "FK_TreatmentTempServiceBodyOrgans_BodyOrgans_BodyOrganId",
                table: "TreatmentTempServiceBodyOrgans");

            migrationBuilder.DropForeignKey(
                name: "FK_TreatmentTempServiceBodyOrgans_TreatmentPeriodTempServices_TreatmentPeriodTempServiceId",
                table: "TreatmentTempServiceBodyOrgans");

            // Each primary key is dropped only after the foreign keys that depend on it are
            // removed above.
            migrationBuilder.DropPrimaryKey(
                name: "PK_TreatmentPeriodTempTimes",
                table: "TreatmentPeriodTempTimes");

            migrationBuilder.DropPrimaryKey(
                name: "PK_TreatmentTempServiceBodyOrgans",
                table: "TreatmentTempServiceBodyOrgans");

            // Restores the lower-case first letter of the original table name.
            migrationBuilder.RenameTable(
                name: "TreatmentPeriodTempTimes",
                newName: "treatmentPeriodTempTimes");

            migrationBuilder.RenameTable(
                name: "TreatmentTempServiceBodyOrgans",
                newName: "TreatmentTempServiceBodyOrgan");

            // Like Up, the table argument uses the name just restored, because the tables are
            // renamed before their indexes.
            migrationBuilder.RenameIndex(
                name: "IX_TreatmentPeriodTempTimes_TreatmentPeriodId",
                table: "treatmentPeriodTempTimes",
                newName: "IX_treatmentPeriodTempTimes_TreatmentPeriodId");

            migrationBuilder.RenameIndex(
                name: "IX_TreatmentTempServiceBodyOrgans_TreatmentPeriodTempServiceId",
                table: "TreatmentTempServiceBodyOrgan",
                newName: "IX_TreatmentTempServiceBodyOrgan_TreatmentPeriodTempServiceId");

            migrationBuilder.RenameIndex(
                name: "IX_TreatmentTempServiceBodyOrgans_BodyOrganId",
                table: "TreatmentTempServiceBodyOrgan",
                newName: "IX_TreatmentTempServiceBodyOrgan_BodyOrganId");

            // The primary keys come back under their old names before the foreign keys that
            // reference them.
            migrationBuilder.AddPrimaryKey(
                name: "PK_treatmentPeriodTempTimes",
                table: "treatmentPeriodTempTimes",
                column: "Id");

            migrationBuilder.AddPrimaryKey(
                name: "PK_TreatmentTempServiceBodyOrgan",
                table: "TreatmentTempServiceBodyOrgan",
                column: "Id");

            // Re-created against the restored table name. The column and cascade delete match the
            // key that Up creates.
            migrationBuilder.AddForeignKey(
                name: "FK_TreatmentPeriodTempServices_treatmentPeriodTempTimes_TreatmentPeriodTempTimeId",
                table: "TreatmentPeriodTempServices",
                column: "TreatmentPeriodTempTimeId",
                principalTable: "treatmentPeriodTempTimes",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_treatmentPeriodTempTimes_TreatmentPeriods_TreatmentPeriodId",
                table: "treatmentPeriodTempTimes",
                column: "TreatmentPeriodId",
                principalTable: "TreatmentPeriods",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // Both link-table foreign keys regain their old-name prefixes. Their columns,
            // principals and cascade rules are unchanged, which completes the reversal of Up.
            migrationBuilder.AddForeignKey(
                name: "FK_TreatmentTempServiceBodyOrgan_BodyOrgans_BodyOrganId",
                table: "TreatmentTempServiceBodyOrgan",
                column: "BodyOrganId",
                principalTable: "BodyOrgans",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_TreatmentTempServiceBodyOrgan_TreatmentPeriodTempServices_TreatmentPeriodTempServiceId",
                table: "TreatmentTempServiceBodyOrgan",
                column: "TreatmentPeriodTempServiceId",
                principalTable: "TreatmentPeriodTempServices",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
