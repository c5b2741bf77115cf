using System;
using System.Text.Json.Serialization;

namespace Pelrifen.Domain.Dtos;

/// <summary>
/// Carries the issued Token, its Expiration and user display data. When they are not assigned,
/// Language defaults to pt-BR and Theme defaults to light.
/// </summary>
public class TokenDTO
{
    public string   CompanyName { get; set; }
    public string   UserName { get; set; }
    public string   UserLogin { get; set; }
    public string   UserPicture { get; set; }
    public string   UserProfile { get; set; }
    public string   Token { get; set; }
    public string   Language { get; set; } = "pt-BR";
    public string   Theme { get; set; } = "light";
    public DateTime Expiration { get; set; }

}
