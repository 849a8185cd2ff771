using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Data.Migrations
{
    public partial class AddCustomServiceCost : Migration
    {
    }
}
