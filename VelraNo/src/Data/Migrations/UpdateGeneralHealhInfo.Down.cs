/*
 * Reverts the general health information table from per-attribute rows back to a fixed set of
 * health columns under the plural table name GeneralHealthInformations. The attribute table goes,
 * along with the AttributeId and Text columns, and Checked becomes SolarHistory. A settings table
 * is created and the foreign keys are rebuilt. The order matters: constraints are dropped before
 * the table and columns they depend on, and the primary key is dropped before the rename and
 * re-added afterwards under the plural name. Attribute data is discarded, and each restored column
 * starts at false or NULL.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    public partial class UpdateGeneralHealhInfo : Migration
    {
        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The four foreign keys are dropped first. The AttributeId key must go before
            // GeneralHealthInfoAttributes can be dropped, and the other three carry singular-table
            // names, so they are rebuilt later under plural names.
            migrationBuilder.DropForeignKey(
                name: "FK_GeneralHealthInformation_Clinics_ClinicId",
                table: "GeneralHealthInformation");

            migrationBuilder.DropForeignKey(
                name: "FK_GeneralHealthInformation_GeneralHealthInfoAttributes_AttributeId",
                table: "GeneralHealthInformation");

            migrationBuilder.DropForeignKey(
                name: "FK_GeneralHealthInformation_Offices_OfficeId",
                table: "GeneralHealthInformation");

            migrationBuilder.DropForeignKey(
                name: "FK_GeneralHealthInformation_Patients_PatientId",
                table: "GeneralHealthInformation");

            // SQL Server refuses to drop a table that a foreign key still references, so this only
            // works because the AttributeId key was removed above. Any attribute rows are lost.
            migrationBuilder.DropTable(
                name: "GeneralHealthInfoAttributes");

            // The key name contains the singular table name. It is dropped here and re-added as
            // PK_GeneralHealthInformations on Id once the rename and column additions are done.
            migrationBuilder.DropPrimaryKey(
                name: "PK_GeneralHealthInformation",
                table: "GeneralHealthInformation");

            // SQL Server will not drop a column that an index depends on, so this index must be
            // removed before AttributeId itself.
            migrationBuilder.DropIndex(
                name: "IX_GeneralHealthInformation_AttributeId",
                table: "GeneralHealthInformation");

            // The values in AttributeId and Text are discarded. No step copies them into the
            // restored columns.
            migrationBuilder.DropColumn(
                name: "AttributeId",
                table: "GeneralHealthInformation");

            migrationBuilder.DropColumn(
                name: "Text",
                table: "GeneralHealthInformation");

            // The rename keeps the rows and the remaining columns, including Id, PatientId,
            // ClinicId, OfficeId and Checked. Every later step refers to the new plural name.
            migrationBuilder.RenameTable(
                name: "GeneralHealthInformation",
                newName: "GeneralHealthInformations");

            // Only the name changes; the column keeps its type and stored values.
            migrationBuilder.RenameColumn(
                name: "Checked",
                table: "GeneralHealthInformations",
                newName: "SolarHistory");

            // The indexes move with the table but keep their old names. Renaming them makes the
            // names follow the IX_<Table>_<Column> pattern for the new table name.
            migrationBuilder.RenameIndex(
                name: "IX_GeneralHealthInformation_PatientId",
                table: "GeneralHealthInformations",
                newName: "IX_GeneralHealthInformations_PatientId");

            migrationBuilder.RenameIndex(
                name: "IX_GeneralHealthInformation_OfficeId",
                table: "GeneralHealthInformations",
                newName: "IX_GeneralHealthInformations_OfficeId");

            migrationBuilder.RenameIndex(
                name: "IX_GeneralHealthInformation_ClinicId",
                table: "GeneralHealthInformations",
                newName: "IX_GeneralHealthInformations_ClinicId");

            // The column goes from char(1) to a bare char, which SQL Server reads as one
            // character. The stored width stays the same and the column stays nullable.
            migrationBuilder.AlterColumn<string>(
                name: "ToothNumber",
                table: "DoneServices",
                type: "char",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "char(1)",
                oldNullable: true);

            // This is the same change as on DoneServices, applied to DentalStatus.ToothNumber.
            migrationBuilder.AlterColumn<string>(
                name: "ToothNumber",
                table: "DentalStatus",
                type: "char",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "char(1)",
                oldNullable: true);

            // Each restored flag is NOT NULL with a default of false, so every existing row gets
            // false. Earlier answers are not recovered from the dropped attribute data.
            migrationBuilder.AddColumn<bool>(
                name: "Allergy",
                table: "GeneralHealthInformations",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // This free-text column is nullable with a 1000-character limit, so existing rows get
            // NULL here.
            migrationBuilder.AddColumn<string>(
                name: "AllergyDescription",
                table: "GeneralHealthInformations",
                type: "nvarchar(1000)",
                maxLength: 1000,
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "AllergyToCosmetics",
                table: "GeneralHealthInformations",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "BlackheadsAndOpenPores",
                table: "GeneralHealthInformations",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "BleedingInSurgeryOrWound",
                table: "GeneralHealthInformations",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "BotoxHistory",
                table: "GeneralHealthInformations",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "CheekDrynessAndFatAroundTheNose",
                table: "GeneralHealthInformations",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "Constipation",
                table: "GeneralHealthInformations",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Like AllergyDescription, this is a nullable nvarchar(1000), and existing rows start
            // as NULL.
            migrationBuilder.AddColumn<string>(
                name: "ConsumableDrugs",
                table: "GeneralHealthInformations",
                type: "nvarchar(1000)",
                maxLength: 1000,
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "Diabetes",
                table: "GeneralHealthInformations",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "DryOrStretchedFacialSkin",
                table: "GeneralHealthInformations",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "FattyLiver",
                table: "GeneralHealthInformations",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "FemaleCyst",
                table: "GeneralHealthInformations",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "Flatulence",
                table: "GeneralHealthInformations",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "GelInjectionHistory",
                table: "GeneralHealthInformations",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "HadMetalInBody",
                table: "GeneralHealthInformations",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "HadSurgery",
                table: "GeneralHealthInformations",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "HerpesOrHpv",
                table: "GeneralHealthInformations",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "HighBloodFat",
                table: "GeneralHealthInformations",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "HighLowBloodPressure",
                table: "GeneralHealthInformations",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "HistoryOfAsthma",
                table: "GeneralHealthInformations",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "Hypothyroidism",
                table: "GeneralHealthInformations",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // This flag follows the same rule as the others: NOT NULL, and false for every
            // existing row.
            migrationBuilder.AddColumn<bool>(
                name: "IsPregnant",
                table: "GeneralHealthInformations",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "LaserHistory",
                table: "GeneralHealthInformations",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "MicrobladingHistory",
                table: "GeneralHealthInformations",
                type: "bit",
                nullable: false,
                defaultValue: false);

            migrationBuilder.AddColumn<bool>(
                name: "OilySkin",
                table: "GeneralHealthInformations",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // This is the last restored flag. The primary key is added only after all the columns
            // exist.
            migrationBuilder.AddColumn<bool>(
                name: "SmokyOrAlcoholic",
                table: "GeneralHealthInformations",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Id survived the earlier drops, so the primary key is re-created on it under the name
            // of the renamed table.
            migrationBuilder.AddPrimaryKey(
                name: "PK_GeneralHealthInformations",
                table: "GeneralHealthInformations",
                column: "Id");

            // The settings table is created empty. Id is an identity column starting at 1 and
            // stepping by 1. ClinicId and OfficeId are both nullable, so a row may point to
            // neither, one or both.
            migrationBuilder.CreateTable(
                name: "GeneralHealthInfoSettings",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    ClinicId = table.Column<int>(type: "int", nullable: true),
                    OfficeId = table.Column<int>(type: "int", nullable: true),
                    AddedDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    Enabled = table.Column<bool>(type: "bit", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ItemNumber = table.Column<int>(type: "int", nullable: false),
                    SortNumber = table.Column<int>(type: "int", nullable: false)
                },
                constraints: table =>
                {
                    // AddedDate, Enabled, ItemNumber and SortNumber are NOT NULL, so inserts must
                    // supply them. Name is nullable nvarchar(max).
                    table.PrimaryKey("PK_GeneralHealthInfoSettings", x => x.Id);
                    // No onDelete is given, so the key uses the migration default of no action.
                    // Deleting a clinic that still has settings rows is rejected.
                    table.ForeignKey(
                        name: "FK_GeneralHealthInfoSettings_Clinics_ClinicId",
                        column: x => x.ClinicId,
                        principalTable: "Clinics",
                        principalColumn: "Id");
                    // The office key has the same no-action rule, so an office with settings rows
                    // cannot be deleted.
                    table.ForeignKey(
                        name: "FK_GeneralHealthInfoSettings_Offices_OfficeId",
                        column: x => x.OfficeId,
                        principalTable: "Offices",
                        principalColumn: "Id");
                });

            // Indexing the foreign-key columns lets SQL Server find dependent rows quickly when it
            // checks a clinic or office delete.
            migrationBuilder.CreateIndex(
                name: "IX_GeneralHealthInfoSettings_ClinicId",
                table: "GeneralHealthInfoSettings",
                column: "ClinicId");

            // This index does the same for OfficeId.
            migrationBuilder.CreateIndex(
                name: "IX_GeneralHealthInfoSettings_OfficeId",
                table: "GeneralHealthInfoSettings",
                column: "OfficeId");

            // The keys are rebuilt under plural names to match the renamed table. The clinic key
            // has no cascade, so deleting a referenced clinic fails.
            migrationBuilder.AddForeignKey(
                name: "FK_GeneralHealthInformations_Clinics_ClinicId",
                table: "GeneralHealthInformations",
                column: "ClinicId",
                principalTable: "Clinics",
                principalColumn: "Id");

            // Like the clinic key, this has no cascade, so deleting an office still referenced
            // here fails.
            migrationBuilder.AddForeignKey(
                name: "FK_GeneralHealthInformations_Offices_OfficeId",
                table: "GeneralHealthInformations",
                column: "OfficeId",
                principalTable: "Offices",
                principalColumn: "Id");

            // This is the only key here that cascades. Deleting a patient also deletes that
            // patient's health information rows.
            migrationBuilder.AddForeignKey(
                name: "FK_GeneralHealthInformations_Patients_PatientId",
                table: "GeneralHealthInformations",
                column: "PatientId",
                principalTable: "Patients",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
