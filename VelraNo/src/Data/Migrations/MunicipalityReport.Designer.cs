using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240721062743_MunicipalityReport")]
    public partial class MunicipalityReport : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AlterColumn<string>(
                name: "ToothNumber",
                table: "DoneServices",
                type: "char(1)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "char",
                oldNullable: true);

            migrationBuilder.AddColumn<int>(
                name: "MunicipalityDoctorCode",
                table: "Doctors",
                type: "int",
                nullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "ToothNumber",
                table: "DentalStatus",
                type: "char(1)",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "char",
                oldNullable: true);

            migrationBuilder.AddColumn<string>(
                name: "BookLetSerial",
                table: "BookLetInsuranceTypes",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "InsuredCode",
                table: "BookLetInsuranceTypes",
                type: "nvarchar(max)",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "PageNumber",
                table: "BookLetInsuranceTypes",
                type: "int",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<DateTime>(
                name: "ValidityDate",
                table: "BookLetInsuranceTypes",
                type: "datetime2",
                nullable: false,
                defaultValue: new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified));
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "MunicipalityDoctorCode",
                table: "Doctors");

            migrationBuilder.DropColumn(
                name: "BookLetSerial",
                table: "BookLetInsuranceTypes");

            migrationBuilder.DropColumn(
                name: "InsuredCode",
                table: "BookLetInsuranceTypes");

            migrationBuilder.DropColumn(
                name: "PageNumber",
                table: "BookLetInsuranceTypes");

            migrationBuilder.DropColumn(
                name: "ValidityDate",
                table: "BookLetInsuranceTypes");

            migrationBuilder.AlterColumn<string>(
                name: "ToothNumber",
                table: "DoneServices",
                type: "char",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "char(1)",
                oldNullable: true);

            migrationBuilder.AlterColumn<string>(
                name: "ToothNumber",
                table: "DentalStatus",
                type: "char",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "char(1)",
                oldNullable: true);
        }
    }
}
