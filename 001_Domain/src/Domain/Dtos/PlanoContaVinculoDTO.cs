/*
 * Holds an Id and Layout plus a TagId and Tag pair whose setters normalize empty input.
 */
namespace Pelrifen.Domain.Dtos;

public class PlanoContaVinculoDTO
{
    public int      Id { get; set; }
    public string   Layout { get; set; }
    private string  tagId;  
    public string   TagId 
    { 
        get { return tagId; }
        // Both null and "" are stored as null, so setting "" and reading back gives null and
        // callers need only a null check.
        set { tagId = string.IsNullOrEmpty(value) ? null : value; }
    }
    private string  tag;
    public string   Tag 
    { 
        get { return tag; }
        set { tag = string.IsNullOrEmpty(value) ? null : value; }
    }
}
