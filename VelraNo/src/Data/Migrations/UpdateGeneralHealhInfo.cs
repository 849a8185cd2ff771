/*
 * Reshapes general health data. Before, each record was one wide row with a column per condition
 * or history item. After, each row points to an entry in a new GeneralHealthInfoAttributes table
 * and carries a Checked value and free Text. Up runs as one ordered script. It first drops the
 * foreign keys, the settings table and the primary key tied to GeneralHealthInformations, then
 * removes the per-item columns and renames the table to GeneralHealthInformation. Finally it
 * rebuilds keys, indexes and foreign keys under names matching the new table. It also gives the
 * ToothNumber columns of DoneServices and DentalStatus an explicit char(1) type.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240725104210_UpdateGeneralHealhInfo")]
    public partial class UpdateGeneralHealhInfo : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Foreign keys are dropped first because their names embed the old plural table name.
            // They are added again under singular names once the table has been renamed.
            migrationBuilder.DropForeignKey(
                name: "FK_GeneralHealthInformations_Clinics_ClinicId",
                table: "GeneralHealthInformations");

            migrationBuilder.DropForeignKey(
                name: "FK_GeneralHealthInformations_Offices_OfficeId",
                table: "GeneralHealthInformations");

            migrationBuilder.DropForeignKey(
                name: "FK_GeneralHealthInformations_Patients_PatientId",
                table: "GeneralHealthInformations");

            // The settings table is removed outright together with any rows it holds, and no step
            // in this migration copies those rows anywhere else.
            migrationBuilder.DropTable(
                name: "GeneralHealthInfoSettings");

            // The primary key is dropped here and recreated as PK_GeneralHealthInformation after
            // the rename, so its name follows the new table name. The Id column itself stays in
            // place.
            migrationBuilder.DropPrimaryKey(
                name: "PK_GeneralHealthInformations",
                table: "GeneralHealthInformations");

            // Each per-item column from here through SmokyOrAlcoholic is dropped along with its
            // stored values. Only SolarHistory survives, by way of the column rename further down.
            migrationBuilder.DropColumn(
                name: "Allergy",
                table: "GeneralHealthInformations");

            migrationBuilder.DropColumn(
                name: "AllergyDescription",
                table: "GeneralHealthInformations");

            migrationBuilder.DropColumn(
                name: "AllergyToCosmetics",
                table: "GeneralHealthInformations");

            migrationBuilder.DropColumn(
                name: "BlackheadsAndOpenPores",
                table: "GeneralHealthInformations");

            migrationBuilder.DropColumn(
                name: "BleedingInSurgeryOrWound",
                table: "GeneralHealthInformations");

            migrationBuilder.DropColumn(
                name: "BotoxHistory",
                table: "GeneralHealthInformations");

            migrationBuilder.DropColumn(
                name: "CheekDrynessAndFatAroundTheNose",
                table: "GeneralHealthInformations");

            migrationBuilder.DropColumn(
                name: "Constipation",
                table: "GeneralHealthInformations");

            migrationBuilder.DropColumn(
                name: "ConsumableDrugs",
                table: "GeneralHealthInformations");

            migrationBuilder.DropColumn(
                name: "Diabetes",
                table: "GeneralHealthInformations");

            migrationBuilder.DropColumn(
                name: "DryOrStretchedFacialSkin",
                table: "GeneralHealthInformations");

            migrationBuilder.DropColumn(
                name: "FattyLiver",
                table: "GeneralHealthInformations");

            migrationBuilder.DropColumn(
                name: "FemaleCyst",
                table: "GeneralHealthInformations");

            migrationBuilder.DropColumn(
                name: "Flatulence",
                table: "GeneralHealthInformations");

            migrationBuilder.DropColumn(
                name: "GelInjectionHistory",
                table: "GeneralHealthInformations");

            migrationBuilder.DropColumn(
                name: "HadMetalInBody",
                table: "GeneralHealthInformations");

            migrationBuilder.DropColumn(
                name: "HadSurgery",
                table: "GeneralHealthInformations");

            migrationBuilder.DropColumn(
                name: "HerpesOrHpv",
                table: "GeneralHealthInformations");

            migrationBuilder.DropColumn(
                name: "HighBloodFat",
                table: "GeneralHealthInformations");

            migrationBuilder.DropColumn(
                name: "HighLowBloodPressure",
                table: "GeneralHealthInformations");

            migrationBuilder.DropColumn(
                name: "HistoryOfAsthma",
                table: "GeneralHealthInformations");

            migrationBuilder.DropColumn(
                name: "Hypothyroidism",
                table: "GeneralHealthInformations");

            migrationBuilder.DropColumn(
                name: "IsPregnant",
                table: "GeneralHealthInformations");

            migrationBuilder.DropColumn(
                name: "LaserHistory",
                table: "GeneralHealthInformations");

            migrationBuilder.DropColumn(
                name: "MicrobladingHistory",
                table: "GeneralHealthInformations");

            migrationBuilder.DropColumn(
                name: "OilySkin",
                table: "GeneralHealthInformations");

            migrationBuilder.DropColumn(
                name: "SmokyOrAlcoholic",
                table: "GeneralHealthInformations");

            // Renaming keeps the existing rows and their Id, PatientId, ClinicId and OfficeId
            // values, which is why every later step refers to the singular table name.
            migrationBuilder.RenameTable(
                name: "GeneralHealthInformations",
                newName: "GeneralHealthInformation");

            // Renaming instead of dropping and adding means values stored under SolarHistory carry
            // over into Checked unchanged.
            migrationBuilder.RenameColumn(
                name: "SolarHistory",
                table: "GeneralHealthInformation",
                newName: "Checked");

            // Index renames change only the names; the indexed columns stay the same and the names
            // now match the renamed table.
            migrationBuilder.RenameIndex(
                name: "IX_GeneralHealthInformations_PatientId",
                table: "GeneralHealthInformation",
                newName: "IX_GeneralHealthInformation_PatientId");

            migrationBuilder.RenameIndex(
                name: "IX_GeneralHealthInformations_OfficeId",
                table: "GeneralHealthInformation",
                newName: "IX_GeneralHealthInformation_OfficeId");

            migrationBuilder.RenameIndex(
                name: "IX_GeneralHealthInformations_ClinicId",
                table: "GeneralHealthInformation",
                newName: "IX_GeneralHealthInformation_ClinicId");

            // In SQL Server a bare char definition already means length 1, so this states the
            // length explicitly while the column stays a nullable string.
            migrationBuilder.AlterColumn<string>(
                name: "ToothNumber",
                table: "DoneServices",
                type: "char(1)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "char",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "ToothNumber",
                table: "DentalStatus",
                type: "char(1)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "char",
                oldNullable: true);

            // AttributeId is non-nullable, so every row already in the table is given the default
            // value 0 when the column is added.
            migrationBuilder.AddColumn<int>(
                name: "AttributeId",
                table: "GeneralHealthInformation",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // Text is nullable nvarchar(max), so rows that already exist get NULL here.
            migrationBuilder.AddColumn<string>(
                name: "Text",
                table: "GeneralHealthInformation",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddPrimaryKey(
                name: "PK_GeneralHealthInformation",
                table: "GeneralHealthInformation",
                column: "Id");

            // New table for the items that used to be separate columns. Each row belongs to one
            // clinic and one office, records when it was saved, and has a required bit ReplyType
            // plus two optional int categories.
            migrationBuilder.CreateTable(
                name: "GeneralHealthInfoAttributes",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    ClinicId = table.Column<int>(type: "int", nullable: false),
                    Text = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    OfficeId = table.Column<int>(type: "int", nullable: false),
                    DateTimeSaved = table.Column<DateTime>(type: "datetime2", nullable: false),
                    ReplyType = table.Column<bool>(type: "bit", nullable: false),
                    GHCategory = table.Column<int>(type: "int", nullable: true),
                    GHSubCategory = table.Column<int>(type: "int", nullable: true)
                },
                constraints: table =>
                {
                    // The identity annotation with seed and increment 1, 1 makes the first
                    // inserted Id 1, the next 2, and so on. The primary key is on that Id.
                    table.PrimaryKey("PK_GeneralHealthInfoAttributes", x => x.Id);
                    // No onDelete is given, so the action is NoAction. A clinic or office that
                    // still has attribute rows cannot be deleted until those rows are gone.
                    table.ForeignKey(
                        name: "FK_GeneralHealthInfoAttributes_Clinics_ClinicId",
                        column: x => x.ClinicId,
                        principalTable: "Clinics",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_GeneralHealthInfoAttributes_Offices_OfficeId",
                        column: x => x.OfficeId,
                        principalTable: "Offices",
                        principalColumn: "Id");
                });

            // Indexes the new AttributeId foreign key column, alongside the renamed indexes on
            // PatientId, ClinicId and OfficeId.
            migrationBuilder.CreateIndex(
                name: "IX_GeneralHealthInformation_AttributeId",
                table: "GeneralHealthInformation",
                column: "AttributeId");

            // Indexes for the clinic and office keys of the attributes table, one per foreign key
            // column.
            migrationBuilder.CreateIndex(
                name: "IX_GeneralHealthInfoAttributes_ClinicId",
                table: "GeneralHealthInfoAttributes",
                column: "ClinicId");

            migrationBuilder.CreateIndex(
                name: "IX_GeneralHealthInfoAttributes_OfficeId",
                table: "GeneralHealthInfoAttributes",
                column: "OfficeId");

            // The clinic and office keys are added back under the singular names with the default
            // NoAction, so deleting a referenced clinic or office is blocked while rows point to
            // it.
            migrationBuilder.AddForeignKey(
                name: "FK_GeneralHealthInformation_Clinics_ClinicId",
                table: "GeneralHealthInformation",
                column: "ClinicId",
                principalTable: "Clinics",
                principalColumn: "Id");

            // Cascade means deleting an attribute row also deletes every GeneralHealthInformation
            // row pointing to it. This key can only be added once the attributes table above
            // exists, which fixes the order of these steps.
            migrationBuilder.AddForeignKey(
                name: "FK_GeneralHealthInformation_GeneralHealthInfoAttributes_AttributeId",
                table: "GeneralHealthInformation",
                column: "AttributeId",
                principalTable: "GeneralHealthInfoAttributes",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_GeneralHealthInformation_Offices_OfficeId",
                table: "GeneralHealthInformation",
                column: "OfficeId",
                principalTable: "Offices",
                principalColumn: "Id");

            // Cascade deletes a patient's general health rows when that patient row is deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_GeneralHealthInformation_Patients_PatientId",
                table: "GeneralHealthInformation",
                column: "PatientId",
                principalTable: "Patients",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
