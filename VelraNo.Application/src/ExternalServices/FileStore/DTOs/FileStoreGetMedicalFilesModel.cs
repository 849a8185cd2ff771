/*
 * Request pages through stored files by Ids, Page and PageSize using a Token. Each Response pairs
 * an Id with its file content string.
 */
namespace VelraNo.Application.ExternalServices.FileStore.DTOs;
public record FileStoreGetMedicalFilesModel
{
    public record Response(int Id, string File);
    public record Request()
    {
        public int[] Ids { get; set; }
        public int PageSize { get; set; }
        public int Page { get; set; }
        public string Token { set; get; }
    }
}
