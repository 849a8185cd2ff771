using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240904165329_UpdateMaterialInsuranceAmountAndSaleFactorReception")]
    public partial class UpdateMaterialInsuranceAmountAndSaleFactorReception : Migration
    {
    }
}
