/*
 * Defines a schema migration for ApplicationDbContext whose Up step is empty, so applying it
 * leaves the database as it is, while its Down step reshapes the accounting tables when the
 * database is rolled back past it. Down first removes the foreign keys, indexes and columns that
 * tie AccountingObjects and SubsidiaryAccounts to clinics, offices and subsidiary accounts. It
 * then gives eight other tables a required AccountingObjectId pointing at AccountingObjects, makes
 * AccountingObjectTypeId required, and recreates the SubsidiaryNumberType lookup table with 23
 * seeded rows. The steps run in the order written, and the indexes and foreign keys at the end
 * rely on the columns and table added before them.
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
    [Migration("20231202054746_Update_Accounting")]
    public partial class Update_Accounting : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Foreign keys are dropped first because SQL Server will not drop a column that a
            // foreign key constraint still uses. If these ran later, the DropColumn calls for
            // ClinicId, OfficeId and SubsidiaryId below would fail.
            migrationBuilder.DropForeignKey(
                name: "FK_AccountingObjects_Clinics_ClinicId",
                table: "AccountingObjects");

            migrationBuilder.DropForeignKey(
                name: "FK_AccountingObjects_Offices_OfficeId",
                table: "AccountingObjects");

            // SubsidiaryId is the only column in AccountingObjects whose key points at
            // SubsidiaryAccounts. After this drop, nothing removed or added in Down links those
            // two tables.
            migrationBuilder.DropForeignKey(
                name: "FK_AccountingObjects_SubsidiaryAccounts_SubsidiaryId",
                table: "AccountingObjects");

            // These two drops detach SubsidiaryAccounts from Clinics and Offices, so that its
            // ClinicId and OfficeId columns can be removed further down.
            migrationBuilder.DropForeignKey(
                name: "FK_SubsidiaryAccounts_Clinics_ClinicId",
                table: "SubsidiaryAccounts");

            migrationBuilder.DropForeignKey(
                name: "FK_SubsidiaryAccounts_Offices_OfficeId",
                table: "SubsidiaryAccounts");

            // Each index is dropped after its foreign key and before its column, because SQL
            // Server refuses to drop a column that an index still covers.
            migrationBuilder.DropIndex(
                name: "IX_SubsidiaryAccounts_ClinicId",
                table: "SubsidiaryAccounts");

            migrationBuilder.DropIndex(
                name: "IX_SubsidiaryAccounts_OfficeId",
                table: "SubsidiaryAccounts");

            // The three AccountingObjects indexes match the three AccountingObjects columns that
            // had foreign keys: ClinicId, OfficeId and SubsidiaryId.
            migrationBuilder.DropIndex(
                name: "IX_AccountingObjects_ClinicId",
                table: "AccountingObjects");

            migrationBuilder.DropIndex(
                name: "IX_AccountingObjects_OfficeId",
                table: "AccountingObjects");

            migrationBuilder.DropIndex(
                name: "IX_AccountingObjects_SubsidiaryId",
                table: "AccountingObjects");

            // Dropping a column discards its data. Re-applying Up changes nothing, so these
            // SubsidiaryAccounts values do not come back.
            migrationBuilder.DropColumn(
                name: "ClinicId",
                table: "SubsidiaryAccounts");

            migrationBuilder.DropColumn(
                name: "OfficeId",
                table: "SubsidiaryAccounts");

            // AccountType, ItemId, SubsidiaryNumberType and Title had no key or index dropped
            // above, so they are removed directly. The other three AccountingObjects columns
            // needed those drops first.
            migrationBuilder.DropColumn(
                name: "AccountType",
                table: "AccountingObjects");

            migrationBuilder.DropColumn(
                name: "ClinicId",
                table: "AccountingObjects");

            migrationBuilder.DropColumn(
                name: "ItemId",
                table: "AccountingObjects");

            migrationBuilder.DropColumn(
                name: "OfficeId",
                table: "AccountingObjects");

            migrationBuilder.DropColumn(
                name: "SubsidiaryId",
                table: "AccountingObjects");

            migrationBuilder.DropColumn(
                name: "SubsidiaryNumberType",
                table: "AccountingObjects");

            migrationBuilder.DropColumn(
                name: "Title",
                table: "AccountingObjects");

            // Each of the eight AddColumn calls adds a required int column to a table that already
            // exists. Because the column is not nullable, SQL Server writes the default 0 into
            // every row already present.
            migrationBuilder.AddColumn<int>(
                name: "AccountingObjectId",
                table: "Patients",
                type: "int",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "AccountingObjectId",
                table: "MaterialInsuranceAmount",
                type: "int",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "AccountingObjectId",
                table: "Insurances",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // All eight tables get a column of the same shape. Each later receives an index named
            // IX_ plus the table name plus _AccountingObjectId, and a foreign key named FK_ plus
            // the table name plus _AccountingObjects_AccountingObjectId.
            migrationBuilder.AddColumn<int>(
                name: "AccountingObjectId",
                table: "Doctors",
                type: "int",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "AccountingObjectId",
                table: "CenterServiceDetails",
                type: "int",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "AccountingObjectId",
                table: "Banks",
                type: "int",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "AccountingObjectId",
                table: "AdministrativeCosts",
                type: "int",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<int>(
                name: "AccountingObjectId",
                table: "AccountingPersons",
                type: "int",
                nullable: false,
                defaultValue: 0);

            // AccountingObjectTypeId changes from nullable to required. oldClrType, oldType and
            // oldNullable describe the column as it stood before. From then on, 0 is the default
            // for inserts that give no value.
            migrationBuilder.AlterColumn<int>(
                name: "AccountingObjectTypeId",
                table: "AccountingObjects",
                type: "int",
                nullable: false,
                defaultValue: 0,
                oldClrType: typeof(int),
                oldType: "int",
                oldNullable: true);

            // The table's Id is a plain int with no identity setting, so every row needs an
            // explicit Id, which the seed data below supplies. ClinicId and OfficeId are nullable,
            // so a row can belong to no clinic or office.
            migrationBuilder.CreateTable(
                name: "SubsidiaryNumberType",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false),
                    ClinicId = table.Column<int>(type: "int", nullable: true),
                    OfficeId = table.Column<int>(type: "int", nullable: true),
                    CreateDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    IsDelete = table.Column<bool>(type: "bit", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // Id alone forms the primary key, so the seeded Ids must not repeat. The
                    // values 1 to 23 used below are each distinct.
                    table.PrimaryKey("PK_SubsidiaryNumberType", x => x.Id);
                    // Neither key here gives onDelete, so MigrationBuilder falls back to
                    // ReferentialAction.NoAction. Deleting a clinic or office that a row still
                    // references is rejected rather than cascaded.
                    table.ForeignKey(
                        name: "FK_SubsidiaryNumberType_Clinics_ClinicId",
                        column: x => x.ClinicId,
                        principalTable: "Clinics",
                        principalColumn: "Id");
                    table.ForeignKey(
                        name: "FK_SubsidiaryNumberType_Offices_OfficeId",
                        column: x => x.OfficeId,
                        principalTable: "Offices",
                        principalColumn: "Id");
                });

            // Seeds 23 rows with Ids 1 to 23, each with ClinicId and OfficeId null, IsDelete false
            // and a Name stored exactly as written, including any leading or trailing spaces.
            // CreateDate is one fixed local time plus a tick offset: row 1 adds 3018 ticks and row
            // 2 adds 3038, so they differ by 20 ticks, or 2 microseconds. Because both foreign key
            // columns are null, the keys declared with the table place no constraint on these
            // rows.
            migrationBuilder.InsertData(
                table: "SubsidiaryNumberType",
                columns: new[] { "Id", "ClinicId", "CreateDate", "IsDelete", "Name", "OfficeId" },
                values: new object[,]
                {
                    { 1, null, new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3018), false, "سایر", null },
                    { 2, null, new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3038), false, "پرداخت به بیماران", null },
                    { 3, null, new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3039), false, "دریافت از بیماران", null },
                    { 4, null, new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3039), false, "پرداخت به پزشکان", null },
                    { 5, null, new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3040), false, "دریافت از پزشکان", null },
                    { 6, null, new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3041), false, "تخفیف پزشک", null },
                    { 7, null, new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3042), false, "پرداخت به دستیاران", null },
                    { 8, null, new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3043), false, "دریافت از دستیاران", null },
                    { 9, null, new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3043), false, "تخفیف دستیار", null },
                    { 10, null, new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3044), false, "پرداخت به منشی ", null },
                    { 11, null, new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3045), false, "دریافت از منشی ", null },
                    { 12, null, new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3045), false, "پرداخت به اشخاص ", null },
                    { 13, null, new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3046), false, "دریافت از اشخاص ", null },
                    { 14, null, new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3046), false, "خرید لوازم مصرفی ", null },
                    { 15, null, new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3047), false, "فروش لوازم مصرفی ", null },
                    { 16, null, new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3047), false, " ارائه خدمات", null },
                    { 17, null, new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3048), false, "دریافت از بیمه", null },
                    { 18, null, new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3048), false, "پرداخت به بیمه", null },
                    { 19, null, new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3049), false, "تخفیف مرکز", null },
                    { 20, null, new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3050), false, "موجودی نقد و بانک", null },
                    { 21, null, new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3050), false, "بدهکاران", null },
                    { 22, null, new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3050), false, "بستانکاران", null },
                    { 23, null, new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3051), false, "هزینه های اداری", null }
                });

            // Each new AccountingObjectId column is indexed before its foreign key is added. Joins
            // from these tables to AccountingObjects, and the cascade deletes set up below, can
            // then find dependent rows without scanning the table.
            migrationBuilder.CreateIndex(
                name: "IX_Patients_AccountingObjectId",
                table: "Patients",
                column: "AccountingObjectId");

            migrationBuilder.CreateIndex(
                name: "IX_MaterialInsuranceAmount_AccountingObjectId",
                table: "MaterialInsuranceAmount",
                column: "AccountingObjectId");

            migrationBuilder.CreateIndex(
                name: "IX_Insurances_AccountingObjectId",
                table: "Insurances",
                column: "AccountingObjectId");

            migrationBuilder.CreateIndex(
                name: "IX_Doctors_AccountingObjectId",
                table: "Doctors",
                column: "AccountingObjectId");

            migrationBuilder.CreateIndex(
                name: "IX_CenterServiceDetails_AccountingObjectId",
                table: "CenterServiceDetails",
                column: "AccountingObjectId");

            migrationBuilder.CreateIndex(
                name: "IX_Banks_AccountingObjectId",
                table: "Banks",
                column: "AccountingObjectId");

            migrationBuilder.CreateIndex(
                name: "IX_AdministrativeCosts_AccountingObjectId",
                table: "AdministrativeCosts",
                column: "AccountingObjectId");

            migrationBuilder.CreateIndex(
                name: "IX_AccountingPersons_AccountingObjectId",
                table: "AccountingPersons",
                column: "AccountingObjectId");

            // These two indexes cover the nullable ClinicId and OfficeId columns of
            // SubsidiaryNumberType, which the foreign keys declared with the table reference.
            migrationBuilder.CreateIndex(
                name: "IX_SubsidiaryNumberType_ClinicId",
                table: "SubsidiaryNumberType",
                column: "ClinicId");

            migrationBuilder.CreateIndex(
                name: "IX_SubsidiaryNumberType_OfficeId",
                table: "SubsidiaryNumberType",
                column: "OfficeId");

            // Foreign keys are added last, once every referencing column and its index exist.
            // Creating a key checks the rows already in the table. Every AccountingObjectId there,
            // including the 0 filled in above, must match an Id in AccountingObjects, or this step
            // fails.
            migrationBuilder.AddForeignKey(
                name: "FK_AccountingPersons_AccountingObjects_AccountingObjectId",
                table: "AccountingPersons",
                column: "AccountingObjectId",
                principalTable: "AccountingObjects",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // All eight keys use ReferentialAction.Cascade. Deleting one AccountingObjects row
            // therefore also deletes its dependent rows in every one of these eight tables.
            migrationBuilder.AddForeignKey(
                name: "FK_AdministrativeCosts_AccountingObjects_AccountingObjectId",
                table: "AdministrativeCosts",
                column: "AccountingObjectId",
                principalTable: "AccountingObjects",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_Banks_AccountingObjects_AccountingObjectId",
                table: "Banks",
                column: "AccountingObjectId",
                principalTable: "AccountingObjects",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_CenterServiceDetails_AccountingObjects_AccountingObjectId",
                table: "CenterServiceDetails",
                column: "AccountingObjectId",
                principalTable: "AccountingObjects",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // For example, deleting the AccountingObjects row with Id 5 removes every Doctors row
            // whose AccountingObjectId is 5. It also removes rows with that value in the other
            // seven tables.
            migrationBuilder.AddForeignKey(
                name: "FK_Doctors_AccountingObjects_AccountingObjectId",
                table: "Doctors",
                column: "AccountingObjectId",
                principalTable: "AccountingObjects",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_Insurances_AccountingObjects_AccountingObjectId",
                table: "Insurances",
                column: "AccountingObjectId",
                principalTable: "AccountingObjects",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            migrationBuilder.AddForeignKey(
                name: "FK_MaterialInsuranceAmount_AccountingObjects_AccountingObjectId",
                table: "MaterialInsuranceAmount",
                column: "AccountingObjectId",
                principalTable: "AccountingObjects",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);

            // This is the final step of Down. After it, each of the eight tables that gained an
            // AccountingObjectId column has both its index and its cascading key.
            migrationBuilder.AddForeignKey(
                name: "FK_Patients_AccountingObjects_AccountingObjectId",
                table: "Patients",
                column: "AccountingObjectId",
                principalTable: "AccountingObjects",
                principalColumn: "Id",
                onDelete: ReferentialAction.Cascade);
        }
    }
}
