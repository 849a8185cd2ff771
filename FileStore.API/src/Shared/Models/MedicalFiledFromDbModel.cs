namespace FileStore.API.Shared.Models;

/// <summary>
/// A MedicalFiles row as the service selects it: the id and the stored bytes.
/// </summary>
public class MedicalFiledFromDbModel
{
    public int Id { get; set; }
    public byte[] File { get; set; }
}
