/*
 * Moves the database schema forward by giving general accounts an optional link to a new
 * GeneralAccountGroups table, and moves it back again on rollback. Up adds a nullable GroupId
 * column to GeneralAccounts and creates the group table with an identity key. It then rewrites the
 * CreateDate of SubsidiaryNumberType rows 1 to 23, and finally indexes GroupId and adds the
 * foreign key. Down undoes these steps in reverse dependency order and writes the other set of
 * CreateDate values back. The attributes on the class bind it to ApplicationDbContext and give it
 * the migration id that Entity Framework Core sorts by and records in its history table once Up
 * succeeds. Each call adds an operation that is turned into SQL in the order added, so the
 * sequence inside each method matters.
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
    [Migration("20231127114640_AddGeneralAccountGroup")]
    public partial class AddGeneralAccountGroup : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable so that rows already in GeneralAccounts can take NULL without
            // any default value, and an account may stay without a group. The foreign key added at
            // the end of Up does not check NULL values, so only non-null GroupId values must match
            // an existing group Id.
            migrationBuilder.AddColumn<int>(
                name: "GroupId",
                table: "GeneralAccounts",
                type: "int",
                nullable: true);

            // Creates the principal table before the foreign key refers to it. Id is an identity
            // column with seed 1 and increment 1, so a fresh table hands out 1, 2, 3 and so on,
            // and explicit Id values cannot be inserted without IDENTITY_INSERT. Title holds at
            // most 150 characters and may be NULL. CreateDate and IsActive are required and have
            // no database default declared here, so every insert must supply them.
            migrationBuilder.CreateTable(
                name: "GeneralAccountGroups",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false)
                        .Annotation("SqlServer:Identity", "1, 1"),
                    Title = table.Column<string>(type: "nvarchar(150)", maxLength: 150, nullable: true),
                    CreateDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    IsActive = table.Column<bool>(type: "bit", nullable: false)
                },
                constraints: table =>
                {
                    // The primary key on Id is what GeneralAccounts.GroupId will point at. SQL
                    // Server requires the referenced column of a foreign key to be a primary key
                    // or unique, so AddForeignKey would fail without it.
                    table.PrimaryKey("PK_GeneralAccountGroups", x => x.Id);
                });

            // Each of these statements runs an UPDATE keyed on Id that sets CreateDate on the
            // single SubsidiaryNumberType row with that Id, for rows 1 to 23. The value is built
            // with DateTimeKind.Local, but a datetime2 column keeps no kind or offset, so only the
            // clock reading is stored. AddTicks adds 100-nanosecond units beyond the whole
            // milliseconds passed to the constructor: AddTicks(3018) adds 0.3018 ms, a precision
            // that datetime2 at its default scale of 7 can keep.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3018));

            // The tick offsets grow by small steps from row to row, and some rows share one value
            // (rows 3 and 4 both use 3039). CreateDate therefore gives no strict order among these
            // rows.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 2,
                column: "CreateDate",
                value: new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3038));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 3,
                column: "CreateDate",
                value: new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3039));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 4,
                column: "CreateDate",
                value: new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3039));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 5,
                column: "CreateDate",
                value: new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3040));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 6,
                column: "CreateDate",
                value: new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3041));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 7,
                column: "CreateDate",
                value: new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3042));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 8,
                column: "CreateDate",
                value: new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3043));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 9,
                column: "CreateDate",
                value: new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3043));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 10,
                column: "CreateDate",
                value: new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3044));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 11,
                column: "CreateDate",
                value: new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3045));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 12,
                column: "CreateDate",
                value: new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3045));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 13,
                column: "CreateDate",
                value: new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3046));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 14,
                column: "CreateDate",
                value: new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3046));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 15,
                column: "CreateDate",
                value: new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3047));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 16,
                column: "CreateDate",
                value: new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3047));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 17,
                column: "CreateDate",
                value: new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3048));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 18,
                column: "CreateDate",
                value: new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3048));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 19,
                column: "CreateDate",
                value: new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3049));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 20,
                column: "CreateDate",
                value: new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3050));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 21,
                column: "CreateDate",
                value: new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3050));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 22,
                column: "CreateDate",
                value: new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3050));

            // Row 23 is the last row touched, so a SubsidiaryNumberType row with any other Id
            // keeps its CreateDate. Down writes values back for the same 23 Ids.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 23,
                column: "CreateDate",
                value: new DateTime(2023, 11, 27, 15, 16, 39, 898, DateTimeKind.Local).AddTicks(3051));

            // Indexes GroupId so that joins from accounts to groups, and the referential check
            // when a group is deleted, can seek on the column instead of scanning GeneralAccounts.
            // SQL Server does not create this index for a foreign key by itself.
            migrationBuilder.CreateIndex(
                name: "IX_GeneralAccounts_GroupId",
                table: "GeneralAccounts",
                column: "GroupId");

            // Added last, after both the column and the principal key exist. No onDelete action is
            // passed, so the constraint uses no action: deleting a group that any account still
            // references fails in the database rather than clearing or deleting those accounts.
            migrationBuilder.AddForeignKey(
                name: "FK_GeneralAccounts_GeneralAccountGroups_GroupId",
                table: "GeneralAccounts",
                column: "GroupId",
                principalTable: "GeneralAccountGroups",
                principalColumn: "Id");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign key is dropped first because SQL Server refuses to drop a table that a
            // foreign key constraint still references. DropTable below would fail if this step
            // were moved after it.
            migrationBuilder.DropForeignKey(
                name: "FK_GeneralAccounts_GeneralAccountGroups_GroupId",
                table: "GeneralAccounts");

            // Dropping the table deletes every stored group along with it. The GroupId values left
            // in GeneralAccounts are removed with the column two steps later.
            migrationBuilder.DropTable(
                name: "GeneralAccountGroups");

            // The index must go before the column, since SQL Server will not drop a column that an
            // index still uses.
            migrationBuilder.DropIndex(
                name: "IX_GeneralAccounts_GroupId",
                table: "GeneralAccounts");

            // Removes GroupId and any group assignments it held, bringing GeneralAccounts back to
            // its shape before Up.
            migrationBuilder.DropColumn(
                name: "GroupId",
                table: "GeneralAccounts");

            // These statements write the CreateDate values from the earlier model back onto the
            // same 23 SubsidiaryNumberType rows. Running Up and then Down leaves those rows as
            // they were before Up only if they held exactly these values beforehand. Any
            // CreateDate change made between the two runs is overwritten.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5212));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 2,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5228));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 3,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5229));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 4,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5232));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 5,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5234));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 6,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5236));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 7,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5237));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 8,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5237));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 9,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5238));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 10,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5239));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 11,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5239));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 12,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5240));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 13,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5240));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 14,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5241));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 15,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5241));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 16,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5242));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 17,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5242));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 18,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5244));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 19,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5244));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 20,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5245));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 21,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5245));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 22,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5246));

            // Last row restored. As in Up, all 23 rows share the same base moment and
            // milliseconds, and only the AddTicks offset differs. Here it is 5246 ticks, which is
            // 0.5246 ms past the whole milliseconds, against 5212 ticks for row 1.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 23,
                column: "CreateDate",
                value: new DateTime(2023, 11, 21, 11, 24, 0, 489, DateTimeKind.Local).AddTicks(5246));
        }
    }
}
