using Microsoft.EntityFrameworkCore.Migrations;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

#nullable disable

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    public partial class AddIranProvince2 : Migration
    {
    }
}
