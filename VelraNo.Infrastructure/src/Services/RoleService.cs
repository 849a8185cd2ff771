/*
 * Reads and writes the tree of roles, either from the database or through Excel sheets. GetRoles
 * and ExportFlatExcelAsync load the top-level roles with four nested levels of children, so roles
 * up to five levels deep come back. ImportRolesFromExcel fills an empty Roles table once from
 * roles.xlsx in the application base directory. It rebuilds the parent and child links in memory
 * and saves only the top-level roles, which brings their attached children along. The export
 * writes the tree back as flat rows with the same four columns the import reads, so an exported
 * file can be imported again.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using OfficeOpenXml;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Responses.Roles;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services;
public class RoleService (ApplicationDbContext context , IMapper mapper) : IRoleService, IScopedDependency
{
    private ApplicationDbContext _context = context;
    private IMapper _mapper = mapper;

    public async Task<IEnumerable<RoleResponse>> GetRoles()
    {
        // Only roles with no parent start the query. Each ThenInclude goes one level deeper, so
        // children below the fifth level are not loaded.
        var roles = await _context.Roles.AsNoTracking()
                                        .Where(x => x.ParentId == null)
                                        .Include(x => x.Children)
                                        .ThenInclude(x => x.Children)
                                        .ThenInclude(x => x.Children)
                                        .ThenInclude(x => x.Children)
                                        .ToListAsync();
        
        return _mapper.Map<IEnumerable<RoleResponse>>(roles);
    }

    public async Task ImportRolesFromExcel()
    {
        // When any role already exists the import does nothing, so repeated calls cannot insert
        // the same rows twice.
        var existing = await _context.Roles.AnyAsync();
        if (existing)
        {
            return;
        }
        var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "roles.xlsx");
        if (!File.Exists(filePath))
        {
            throw new BadRequestException("فایل نقش\u200C ها با نام roles.xlsx یافت نشد");
        }

        var roleLookup = new Dictionary<int, Role>();
        var rootRoles = new List<Role>();

        using var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
        using var package = new ExcelPackage(stream);
        var worksheet = package.Workbook.Worksheets.First();
        int rowCount = worksheet.Dimension.End.Row;

        // Row 1 holds the headers. The columns are Id, Name, DisplayName and ParentId.
        for (int row = 2; row <= rowCount; row++)
        {
            string idText = worksheet.Cells[row, 1].Text.Trim();
            string name = worksheet.Cells[row, 2].Text.Trim();
            string displayName = worksheet.Cells[row, 3].Text.Trim();
            string parentIdText = worksheet.Cells[row, 4].Text.Trim();

            // A row whose Id cell is not an integer, such as a blank row, is skipped.
            if (!int.TryParse(idText, out int id))
                continue;

            int? parentId = null;
            if (int.TryParse(parentIdText, out int pid))
                parentId = pid;

            var role = new Role
            {
                Id = id,
                Name = name,
                DisplayName = displayName,
                ParentId = parentId,
                Children = new List<Role>()
            };

            // A later row with the same Id replaces this lookup entry, so children read after it
            // attach to the later role.
            roleLookup[id] = role;

            // A parent is found only if its row came earlier. A row listed before its parent is
            // kept at top level, and its ParentId value stays set.
            if (parentId == null || !roleLookup.ContainsKey(parentId.Value))
            {
                rootRoles.Add(role);
            }
            else
            {
                roleLookup[parentId.Value].Children.Add(role);
            }
        }
        // Only the top-level roles are added. Their Children lists carry every nested role into
        // the same save.
        _context.Roles.AddRange(rootRoles);
        await _context.SaveChangesAsync();
    }

    public async Task<MemoryStream> ExportFlatExcelAsync()
    {
        var roots = await _context.Roles
            .Where(x => x.ParentId == null)
            .Include(x => x.Children)
            .ThenInclude(x => x.Children)
            .ThenInclude(x => x.Children)
            .ThenInclude(x => x.Children)
            .AsNoTracking()
            .ToListAsync();

        var stream = new MemoryStream();
        using var package = new ExcelPackage();
        var worksheet = package.Workbook.Worksheets.Add("Roles");

        worksheet.Cells[1, 1].Value = "Id";
        worksheet.Cells[1, 2].Value = "Name";
        worksheet.Cells[1, 3].Value = "DisplayName";
        worksheet.Cells[1, 4].Value = "ParentId";

        int currentRow = 2;

        // Writes depth first, parent before children. For example, role 1 with children 2 and 3
        // fills rows 2, 3 and 4 in that order.
        void WriteRole(Role role)
        {
            worksheet.Cells[currentRow, 1].Value = role.Id;
            worksheet.Cells[currentRow, 2].Value = role.Name;
            worksheet.Cells[currentRow, 3].Value = role.DisplayName;
            worksheet.Cells[currentRow, 4].Value = role.ParentId;
            currentRow++;

            if (role.Children != null && role.Children.Any())
            {
                foreach (var child in role.Children)
                    WriteRole(child);
            }
        }

        foreach (var root in roots.Where(x => x.ParentId == null).ToList())
            WriteRole(root);

        package.SaveAs(stream);
        // The caller owns the returned stream. The position is reset so reading starts at the
        // workbook's first byte.
        stream.Position = 0;
        return stream;
    }

}
