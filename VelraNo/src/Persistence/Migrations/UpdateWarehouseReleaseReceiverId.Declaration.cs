#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

using Microsoft.EntityFrameworkCore.Migrations;

namespace VelraNo.Persistence.Migrations;

/// <inheritdoc />
public partial class UpdateWarehouseReleaseReceiverId : Migration
{
}
