/*
 * Checks that ToPagedList maps only the rows of the page asked for while its pagination counts the
 * whole source.
 */
using AutoMapper;
using VelraNo.Application.Extensions;

namespace VelraNo.Tests.Application;

public class PagedListExtensionsTests
{
    private class Row { public int Id { get; set; } }
    private class RowResponse { public int Id { get; set; } }

    [Fact]
    public void The_asked_page_is_mapped_and_the_paging_counts_every_row()
    {
        var mapper = new MapperConfiguration(cfg => cfg.CreateMap<Row, RowResponse>())
            .CreateMapper();
        var rows = Enumerable.Range(1, 23).Select(id => new Row { Id = id });

        // Page 3 of size 10 over 23 rows skips 20, leaving ids 21 to 23, and ceil(23 / 10) gives 3
        // pages.
        var page = rows.ToPagedList<Row, RowResponse>(mapper, 3, 10);

        Assert.Equal([21, 22, 23], page.List.Select(x => x.Id));
        Assert.Equal(23, page.Pagination.TotalCount);
        Assert.Equal(3, page.Pagination.TotalPages);
    }
}
