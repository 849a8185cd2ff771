/*
 * Adds an empty public parameterless constructor to the UpdateDrugsColumn migration; only the base
 * Migration constructor runs.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace VelraNo.Persistence.Migrations
{
    /// <inheritdoc />
    public partial class UpdateDrugsColumn : Migration
    {
        public UpdateDrugsColumn()
        {

        }
    }
}
