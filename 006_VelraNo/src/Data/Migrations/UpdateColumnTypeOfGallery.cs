using Microsoft.EntityFrameworkCore.Migrations;

namespace VelraNo.Data.Migrations
{
    public partial class UpdateColumnTypeOfGallery : Migration
    {
    }
}
