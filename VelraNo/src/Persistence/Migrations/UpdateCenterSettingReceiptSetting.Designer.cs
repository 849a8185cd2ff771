using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251002075639_UpdateCenterSettingReceiptSetting")]
    public partial class UpdateCenterSettingReceiptSetting : Migration
    {
    }
}
