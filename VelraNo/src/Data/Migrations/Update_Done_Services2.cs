/*
 * Changes the DoneServices.ToothNumber column from a nullable integer to a nullable one-character
 * string, and sets the CreateDate value of the SubsidiaryNumberType rows keyed 1 through 23 to
 * fixed timestamps. Up runs the column change first and then one keyed update per row. Down undoes
 * the column change and writes a second, different set of timestamps to the same 23 rows. The
 * ApplicationDbContext attribute binds the class to that context, and Entity Framework Core uses
 * the migration id attribute to order this migration among the others and to record it as applied.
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
    [Migration("20231118111524_Update_Done_Services2")]
    public partial class Update_Done_Services2 : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // ToothNumber is nullable both before and after, so existing nulls carry over
            // unchanged. The database converts each non-null integer to text, which must fit in
            // one character. A stored 7 becomes "7", but a stored 12 needs two characters and does
            // not fit char(1). The oldClrType, oldType and oldNullable arguments describe the int
            // column as it stands before this step.
            migrationBuilder.AlterColumn<string>(
                name: "ToothNumber",
                table: "DoneServices",
                type: "char(1)",
                nullable: true,
                oldClrType: typeof(int),
                oldType: "int",
                oldNullable: true);

            // Each UpdateData issues an UPDATE on SubsidiaryNumberType where Id equals keyValue,
            // and it sets only CreateDate, leaving every other column as it was. If no row has
            // that Id, the statement matches nothing and changes nothing. The value is a DateTime
            // with whole milliseconds plus a number of ticks, each tick being 100 nanoseconds, so
            // 505 ms plus 8009 ticks gives 505.8009 ms.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8009));

            // Ids 1 and 2 differ by 15 ticks, from 8009 to 8024, which is 1.5 microseconds. After
            // that the values grow by 0 to 3 ticks per id, so several neighbouring ids get exactly
            // the same value.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 2,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8024));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 3,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8026));

            // Ids 4 and 5 both receive 8027 ticks. Each update is addressed by Id alone, so two
            // rows holding equal CreateDate values does not change which row a statement writes.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 4,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8027));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 5,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8027));

            // DateTimeKind.Local only tags the DateTime. No step here converts it to UTC before it
            // is passed to UpdateData.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 6,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8029));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 7,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8030));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 8,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8031));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 9,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8031));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 10,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8033));

            // Ids 11 and 12 both receive 8036 ticks, which comes after the 3-tick step from id
            // 10's 8033.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 11,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8036));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 12,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8036));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 13,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8037));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 14,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8037));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 15,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8038));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 16,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8038));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 17,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8039));

            // Id 18 jumps 2 ticks from id 17 (8039 to 8041), and id 19 then repeats 8041.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 18,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8041));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 19,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8041));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 20,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8042));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 21,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8042));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 22,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8043));

            // Id 23 is the last row Up writes. The updates run in ascending Id order with no id
            // skipped, and they cover exactly the same ids that Down writes.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 23,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 45, 24, 505, DateTimeKind.Local).AddTicks(8043));
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Reverses the column change, turning char(1) text back into an int that is still
            // nullable. For the conversion to work, every stored non-null character must be a
            // digit: "4" becomes 4, while a letter has no integer form.
            migrationBuilder.AlterColumn<int>(
                name: "ToothNumber",
                table: "DoneServices",
                type: "int",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "char(1)",
                oldNullable: true);

            // Down repeats the keyed CreateDate updates for ids 1 through 23 with a second set of
            // timestamps. Rolling back therefore leaves each row's CreateDate at these values, not
            // at whatever the row held just before Up ran. Here 923 ms plus 299 ticks gives
            // 923.0299 ms.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 1,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(299));

            // As in Up, ids 1 and 2 are 15 ticks apart (299 to 314), and most later ids step by 0
            // or 1 tick.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 2,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(314));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 3,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(315));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 4,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(316));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 5,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(316));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 6,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(317));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 7,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(318));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 8,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(319));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 9,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(319));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 10,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(320));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 11,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(321));

            // Ids 11 and 12 both receive 321 ticks, matching the repeat at the same ids in Up,
            // though the underlying values differ.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 12,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(321));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 13,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(322));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 14,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(322));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 15,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(323));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 16,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(323));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 17,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(324));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 18,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(325));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 19,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(325));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 20,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(326));

            // From id 20 to id 22 the ticks go from 326 to 329 to 333. These are the widest gaps
            // in Down after the 15-tick jump between ids 1 and 2.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 21,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(329));

            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 22,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(333));

            // Id 23 closes Down, just as it closes Up. Neither method touches any table or column
            // other than DoneServices.ToothNumber and the CreateDate of these 23
            // SubsidiaryNumberType rows.
            migrationBuilder.UpdateData(
                table: "SubsidiaryNumberType",
                keyColumn: "Id",
                keyValue: 23,
                column: "CreateDate",
                value: new DateTime(2023, 11, 18, 14, 11, 41, 923, DateTimeKind.Local).AddTicks(334));
        }
    }
}
