using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using VelraNo.Persistence.DataContext;

#nullable disable

namespace VelraNo.Data.Migrations
{
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20240926111355_UpdateReceptionReceiptSetting")]
    public partial class UpdateReceptionReceiptSetting : Migration
    {
        public UpdateReceptionReceiptSetting()
        {
        }
    }
}
