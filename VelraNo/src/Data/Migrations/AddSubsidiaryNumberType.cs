/*
 * Adds a lookup table of subsidiary number types to the database and fills it with 23 fixed rows,
 * each with an explicit Id, a name, a creation time and a cleared delete flag. Up must create the
 * table before inserting, because the seed rows need the table to exist. Down undoes both steps at
 * once by dropping the table. Nullable reference warnings are turned off for the whole file.
 */
#nullable disable
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20231116095038_AddSubsidiaryNumberType")]
    public partial class AddSubsidiaryNumberType : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Id has no identity setting here, so every row must carry its own Id, as the seed
            // rows do with 1 to 23. Name may be null and has no length limit. IsDelete is a flag
            // column that the seed sets to false on every row.
            migrationBuilder.CreateTable(
                name: "SubsidiaryNumberType",
                columns: table => new
                {
                    Id = table.Column<int>(type: "int", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    CreateDate = table.Column<DateTime>(type: "datetime2", nullable: false),
                    IsDelete = table.Column<bool>(type: "bit", nullable: false)
                },
                constraints: table =>
                {
                    // The primary key on Id makes any later insert that reuses an Id from 1 to 23
                    // fail.
                    table.PrimaryKey("PK_SubsidiaryNumberType", x => x.Id);
                });

            // The column array lists Id, CreateDate, IsDelete, Name, which is not the order used
            // in CreateTable, so each values row must follow this array's order. The CreateDate
            // values are literals with tick offsets rather than the current time, so each run of
            // the migration writes the same timestamps. The datetime2 column does not keep
            // DateTimeKind. Some names have leading or trailing spaces, and those are stored
            // exactly as written.
            migrationBuilder.InsertData(
                table: "SubsidiaryNumberType",
                columns: new[] { "Id", "CreateDate", "IsDelete", "Name" },
                values: new object[,]
                {
                    { 1, new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9831), false, "سایر" },
                    { 2, new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9852), false, "پرداخت به بیماران" },
                    { 3, new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9854), false, "دریافت از بیماران" },
                    { 4, new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9855), false, "پرداخت به پزشکان" },
                    { 5, new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9856), false, "دریافت از پزشکان" },
                    { 6, new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9859), false, "تخفیف پزشک" },
                    { 7, new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9861), false, "پرداخت به دستیاران" },
                    { 8, new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9862), false, "دریافت از دستیاران" },
                    { 9, new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9863), false, "تخفیف دستیار" },
                    { 10, new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9865), false, "پرداخت به منشی " },
                    { 11, new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9866), false, "دریافت از منشی " },
                    { 12, new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9867), false, "پرداخت به اشخاص " },
                    { 13, new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9868), false, "دریافت از اشخاص " },
                    { 14, new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9870), false, "خرید لوازم مصرفی " },
                    { 15, new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9871), false, "فروش لوازم مصرفی " },
                    { 16, new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9872), false, " ارائه خدمات" },
                    { 17, new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9873), false, "دریافت از بیمه" },
                    { 18, new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9875), false, "پرداخت به بیمه" },
                    { 19, new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9876), false, "تخفیف مرکز" },
                    { 20, new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9877), false, "موجودی نقد و بانک" },
                    { 21, new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9878), false, "بدهکاران" },
                    { 22, new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9879), false, "بستانکاران" },
                    { 23, new DateTime(2023, 11, 16, 13, 20, 37, 411, DateTimeKind.Local).AddTicks(9881), false, "هزینه های اداری" }
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table removes the seed rows and any rows added later, so no separate
            // DeleteData step is needed.
            migrationBuilder.DropTable(
                name: "SubsidiaryNumberType");
        }
    }
}
