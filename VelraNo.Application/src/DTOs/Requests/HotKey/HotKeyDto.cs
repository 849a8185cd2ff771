/*
 * Keyboard shortcut settings in which each of ten required actions maps to a HotKeyValue. A
 * HotKeyValue holds one required key and an optional second key, and joins them into a numeric
 * string code.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using VelraNo.Shared.AppEnums;
using VelraNo.Shared.Common;

namespace VelraNo.Application.DTOs.Requests.HotKey;

public class HotKeyDto
{
    [Required] public HotKeyValue Save { get; set; }

    [Required] public HotKeyValue MoveUp { get; set; }

    [Required] public HotKeyValue MoveDown { get; set; }

    [Required] public HotKeyValue Edit { get; set; }

    [Required] public HotKeyValue Delete { get; set; }

    [Required] public HotKeyValue Search { get; set; }

    [Required] public HotKeyValue Refresh { get; set; }

    [Required] public HotKeyValue Create { get; set; }

    [Required] public HotKeyValue Report { get; set; }

    [Required] public HotKeyValue Select { get; set; }
}

public class HotKeyValue
{
    [Required] public KeyBoardKeys.Keys? Key1 { get; set; }

    public KeyBoardKeys.Keys? Key2 { get; set; }

    /// <summary>
    /// Joins the keys' enum numbers with a plus, so values 10 and 20 give "10+20" and 10 alone
    /// gives "10". Key1.Value throws when Key1 is null, so read this only after Required validation
    /// passes. JsonIgnore keeps it out of Newtonsoft output.
    /// </summary>
    [JsonIgnore] public string FinalKey => Key2.HasValue ? $"{(int)Key1.Value}+{(int)Key2.Value}" : $"{(int)Key1.Value}";
}
