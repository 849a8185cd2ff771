using Microsoft.EntityFrameworkCore.Migrations;

namespace VelraNo.Data.Migrations
{
    /// <inheritdoc />
    public partial class Update_Insurance_Contract : Migration
    {

    }
}
