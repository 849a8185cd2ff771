using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    public partial class UpdateMaterialInsuranceAmountAndSaleFactorReception2 : Migration
    {
    }
}
